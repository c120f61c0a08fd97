// Stand-in for the maker's presentation framework: a stack of pages. PushAsync puts a page on top,
// runs it with its input and completes with its result when it finishes or is popped.
using Solribex.Presentation.View.UseCase;

namespace Solribex.Presentation.View;

public class NavigationController
{
    private readonly List<ModeloApresentacaoBase> paginas = new();

    public IReadOnlyList<ModeloApresentacaoBase> Paginas
    {
        get { lock (paginas) return paginas.ToArray(); }
    }

    public ModeloApresentacaoBase Topo
    {
        get { lock (paginas) return paginas.LastOrDefault(); }
    }

    public async Task<TOut> PushAsync<TVM, TIn, TOut>(PresenterBase<TVM, TIn, TOut> presenter, TIn input)
        where TVM : ModeloApresentacaoBase<TIn, TOut>
    {
        lock (paginas) paginas.Add(presenter.ModeloApresentacao);
        try
        {
            return await presenter.ModeloApresentacao.RunAsync(input).ConfigureAwait(false);
        }
        finally
        {
            lock (paginas) paginas.Remove(presenter.ModeloApresentacao);
        }
    }

    public Task PushAsync<TVM>(PresenterBase<TVM, Void, Void> presenter) where TVM : ModeloApresentacaoBase<Void, Void> =>
        PushAsync(presenter, Void.Value);

    public Task PopAsync(ModeloApresentacaoBase pagina) => PopAsync<object>(pagina, null);

    public Task PopAsync<TOut>(ModeloApresentacaoBase pagina, TOut resultado)
    {
        lock (paginas) paginas.Remove(pagina);
        pagina.Encerrar(resultado);
        return Task.CompletedTask;
    }
}
