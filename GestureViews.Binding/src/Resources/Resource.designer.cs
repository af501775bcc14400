// Written for the build: the binding project's Resource designer is not in the repository; the
// app imports its namespace. The library contributes no resource ids that the code uses.
namespace GestureViews.Binding
{
	public partial class Resource
	{
	}
}
