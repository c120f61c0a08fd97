// Stand-in for the maker's framework: the awaiting helpers on tasks.
using System.Runtime.CompilerServices;

namespace Solribex;

public static class TaskExtensions
{
    /// <summary>Continues on the captured synchronization context.</summary>
    public static ConfiguredTaskAwaitable WithSync(this Task task) => task.ConfigureAwait(true);

    public static ConfiguredTaskAwaitable<T> WithSync<T>(this Task<T> task) => task.ConfigureAwait(true);

    /// <summary>Continues wherever the task completes.</summary>
    public static ConfiguredTaskAwaitable NoSync(this Task task) => task.ConfigureAwait(false);

    public static ConfiguredTaskAwaitable<T> NoSync<T>(this Task<T> task) => task.ConfigureAwait(false);
}
