// Stand-in for the maker's presentation framework: the base of every page. A page runs with an
// input when the NavigationController pushes it, and its run ends with a result when it finishes
// or is popped.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Presentation.View;

public abstract class ModeloApresentacaoBase : INotifyPropertyChanged, IDisposable
{
    protected ModeloApresentacaoBase(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    {
        Bus = bus;
        MessageDialog = messageDialog;
        NavigationController = navigationController;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public Bus Bus { get; }

    public MessageDialog MessageDialog { get; }

    public NavigationController NavigationController { get; }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>Ends the current run with the given result, or the default one.</summary>
    internal abstract void Encerrar(object resultado);

    protected virtual void Dispose(bool disposing)
    {
    }

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

public abstract class ModeloApresentacaoBase<TIn, TOut> : ModeloApresentacaoBase
{
    private TaskCompletionSource<TOut> execucao;

    protected ModeloApresentacaoBase(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
        : base(bus, messageDialog, navigationController)
    {
    }

    internal async Task<TOut> RunAsync(TIn input)
    {
        var atual = execucao = new TaskCompletionSource<TOut>();
        await OnRunStarting(input).ConfigureAwait(false);
        var resultado = await atual.Task.ConfigureAwait(false);
        await OnRunFinishing().ConfigureAwait(false);
        return resultado;
    }

    protected Task Finish(TOut result)
    {
        execucao?.TrySetResult(result);
        return Task.CompletedTask;
    }

    internal override void Encerrar(object resultado) => execucao?.TrySetResult(resultado is TOut saida ? saida : default);

    protected abstract Task OnRunStarting(TIn input);

    protected abstract Task OnRunFinishing();
}
