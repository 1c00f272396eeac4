/*
 * Adds forget, which takes a task and does nothing with it.
 */
using System.Threading.Tasks;

public static class TaskExtensions
{
    public static void forget(this Task task) { }
}
