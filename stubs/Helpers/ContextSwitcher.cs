// Stand-in for the maker's threading helper: awaiting SwitchTo continues on the given context.
using System.Runtime.CompilerServices;

namespace Solribex.Threading;

public static class ContextSwitcher
{
    public static ContextAwaiter SwitchTo(SynchronizationContext context) => new(context);

    public readonly struct ContextAwaiter(SynchronizationContext context) : INotifyCompletion
    {
        public ContextAwaiter GetAwaiter() => this;

        public bool IsCompleted => context == null || SynchronizationContext.Current == context;

        public void OnCompleted(Action continuation) => context.Post(_ => continuation(), null);

        public void GetResult()
        {
        }
    }
}
