using System;
using System.Linq;
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Prevents a warning that the await keyword isn't used.
        /// </summary>
        /// <param name="task">Task.</param>
        public static async void Forget(this Task task, params Type[] acceptableExceptions )
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!acceptableExceptions.Contains(e.GetType()))
                    throw;
            }
        }

        /// <summary>
        /// Does nothing with the task, so its exceptions are never observed here.
        /// </summary>
        public static void Forget(this Task task) {}
    }
}
