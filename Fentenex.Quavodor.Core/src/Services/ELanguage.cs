/*
 * Languages with fixed values 0 to 9; English is 0 and so the default of an unset field.
 */
namespace Fentenex.Quavodor.Core.Services
{
    public enum ELanguage
	{
        English = 0,
        Dutch = 1,
        French = 2,
        German = 3,
        Italian = 4,
        Japanese = 5,
        Spanish = 6,
        Hungarian = 7,
        Portuguese = 8,
        Russian = 9
	}
}
