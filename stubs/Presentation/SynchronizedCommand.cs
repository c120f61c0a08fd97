// Stand-in for the maker's presentation framework: a command over an Action or a Func<Task>. With
// SynchronizationBehavior.Ignore a second run while one runs is dropped; ExecuteAsync lets the host
// await a run.
using System.Windows.Input;

namespace Solribex.Presentation.View;

public enum SynchronizationBehavior
{
    Current,
    Ignore
}

public sealed class SynchronizedCommand : ICommand, IDisposable
{
    private readonly Func<Task> acao;
    private readonly SynchronizationBehavior comportamento;
    private Task execucao = Task.CompletedTask;

    public SynchronizedCommand(Func<Task> acao, SynchronizationBehavior comportamento = SynchronizationBehavior.Current,
        bool continuarNoContexto = true)
    {
        this.acao = acao;
        this.comportamento = comportamento;
    }

    public SynchronizedCommand(Action acao, SynchronizationBehavior comportamento = SynchronizationBehavior.Current,
        bool continuarNoContexto = true)
        : this(() =>
        {
            acao();
            return Task.CompletedTask;
        }, comportamento, continuarNoContexto)
    {
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter) => comportamento != SynchronizationBehavior.Ignore || execucao.IsCompleted;

    public void Execute(object parameter) => _ = ExecuteAsync(parameter);

    public Task ExecuteAsync(object parameter)
    {
        if (!CanExecute(parameter)) return execucao;

        execucao = acao();
        if (!execucao.IsCompleted)
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            execucao.ContinueWith(_ => CanExecuteChanged?.Invoke(this, EventArgs.Empty), TaskScheduler.Default);
        }

        return execucao;
    }

    public void Dispose() => CanExecuteChanged = null;
}
