// Stand-in for the maker's dialogs: records and prints every message and question it is asked; a
// question gets the answer the host set in RespostaPergunta.
namespace Solribex.Presentation.View;

public enum MessageDialogResult
{
    None,
    OK,
    Yes,
    No
}

public enum EventLevel
{
    Information,
    Warning,
    Error
}

public class MessageDialog
{
    private readonly List<string> mensagens = new();

    public IReadOnlyList<string> Mensagens
    {
        get { lock (mensagens) return mensagens.ToArray(); }
    }

    public MessageDialogResult RespostaPergunta { get; set; } = MessageDialogResult.No;

    public Task ShowAsync(string mensagem) => ShowAsync(mensagem, string.Empty);

    public Task ShowAsync(string mensagem, string titulo, EventLevel nivel = EventLevel.Information,
        MessageDialogResult botoes = MessageDialogResult.OK)
    {
        Registrar($"[{nivel}] {titulo}: {mensagem}");
        return Task.CompletedTask;
    }

    public Task<MessageDialogResult> ShowQuestionAsync(string pergunta)
    {
        Registrar($"[Pergunta] {pergunta} -> {RespostaPergunta}");
        return Task.FromResult(RespostaPergunta);
    }

    private void Registrar(string texto)
    {
        lock (mensagens) mensagens.Add(texto);
        Console.WriteLine(texto);
    }
}
