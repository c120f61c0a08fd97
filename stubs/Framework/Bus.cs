// Stand-in for the maker's framework: an in-process message bus. A message goes to the one handler
// registered for its type; an event goes to every handler registered for it.
namespace Solribex.Framework.Aplicacao.Messaging;

/// <summary>A message whose handler answers with a TResposta.</summary>
public interface IMensagem<TResposta>
{
}

public class Bus
{
    private readonly Dictionary<Type, Delegate> tratadores = new();
    private readonly Dictionary<Type, List<Delegate>> tratadoresEvento = new();

    public void RegisterHandler<TMensagem, TResposta>(Func<TMensagem, CancellationToken, Task<TResposta>> tratador)
        where TMensagem : IMensagem<TResposta>
    {
        tratadores[typeof(TMensagem)] = new Func<IMensagem<TResposta>, CancellationToken, Task<TResposta>>(
            (mensagem, cancellationToken) => tratador((TMensagem)mensagem, cancellationToken));
    }

    public Task<TResposta> Send<TResposta>(IMensagem<TResposta> mensagem, CancellationToken cancellationToken = default)
    {
        if (!tratadores.TryGetValue(mensagem.GetType(), out var tratador))
            throw new InvalidOperationException($"Nenhum tratador registrado para {mensagem.GetType().Name}");

        return ((Func<IMensagem<TResposta>, CancellationToken, Task<TResposta>>)tratador)(mensagem, cancellationToken);
    }

    public IDisposable RegisterEventHandler<TEvento>(Func<TEvento, CancellationToken, Task> tratador)
    {
        lock (tratadoresEvento)
        {
            if (!tratadoresEvento.TryGetValue(typeof(TEvento), out var lista))
                tratadoresEvento[typeof(TEvento)] = lista = new List<Delegate>();
            lista.Add(tratador);
        }

        return new Registro(() =>
        {
            lock (tratadoresEvento) tratadoresEvento[typeof(TEvento)].Remove(tratador);
        });
    }

    public async Task Publish<TEvento>(TEvento evento, CancellationToken cancellationToken = default)
    {
        Delegate[] tratadoresDoEvento;
        lock (tratadoresEvento)
            tratadoresDoEvento = tratadoresEvento.TryGetValue(typeof(TEvento), out var lista) ? lista.ToArray() : [];

        foreach (Func<TEvento, CancellationToken, Task> tratador in tratadoresDoEvento)
            await tratador(evento, cancellationToken).ConfigureAwait(false);
    }

    private sealed class Registro(Action remover) : IDisposable
    {
        public void Dispose() => remover();
    }
}
