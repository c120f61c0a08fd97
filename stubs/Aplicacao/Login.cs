// Stand-ins for the maker's login application: the system-warning page (the user's Sim or Nao
// finishes it), the work-management lifecycle (pushes its page; the user's choice is its result)
// and the login lifecycle (disposing it ends the login).
using Solribex.Aplicacao.Login.Apresentacao.GerenciamentoTrabalho.PainelDeControle;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Login.Apresentacao.AvisoSistema
{
    public enum TipoAvisoSistema
    {
        RealtimeAsync
    }

    public enum OpcoesAvisoSistema
    {
        Sim,
        Nao
    }

    public record EntradaAvisoSistema(TipoAvisoSistema Tipo, string Titulo, string Mensagem);

    public record ResultadoAvisoSistema(OpcoesAvisoSistema OpcaoSelecionada);

    public class ModeloApresentacaoAvisoSistema : ModeloApresentacaoBase<EntradaAvisoSistema, ResultadoAvisoSistema>
    {
        public ModeloApresentacaoAvisoSistema(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
            : base(bus, messageDialog, navigationController)
        {
            ComandoSim = new SynchronizedCommand(() => Finish(new ResultadoAvisoSistema(OpcoesAvisoSistema.Sim)));
            ComandoNao = new SynchronizedCommand(() => Finish(new ResultadoAvisoSistema(OpcoesAvisoSistema.Nao)));
        }

        public EntradaAvisoSistema Entrada { get; private set; }

        public SynchronizedCommand ComandoSim { get; }

        public SynchronizedCommand ComandoNao { get; }

        protected override Task OnRunStarting(EntradaAvisoSistema input)
        {
            Entrada = input;
            return Task.CompletedTask;
        }

        protected override Task OnRunFinishing() => Task.CompletedTask;
    }

    public class AvisoSistemaPresenter(ModeloApresentacaoAvisoSistema modeloApresentacao)
        : PresenterBase<ModeloApresentacaoAvisoSistema, EntradaAvisoSistema, ResultadoAvisoSistema>(modeloApresentacao);
}

namespace Solribex.Aplicacao.Login.Apresentacao.GerenciamentoTrabalho.PainelDeControle
{
    public enum OpcoesCicloDeVidaGerenciamentoTrabalho
    {
        Voltar,
        SelecionarTrabalho,
        NomeUsuario
    }

    public record ResultadoCicloDeVidaGerenciamentoTrabalho(OpcoesCicloDeVidaGerenciamentoTrabalho OpcaoSelecionada);

    public class ModeloApresentacaoGerenciamentoTrabalho(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
        : ModeloApresentacaoBase<Void, ResultadoCicloDeVidaGerenciamentoTrabalho>(bus, messageDialog, navigationController)
    {
        public Task Selecionar(OpcoesCicloDeVidaGerenciamentoTrabalho opcao) => Finish(new(opcao));

        protected override Task OnRunStarting(Void input) => Task.CompletedTask;

        protected override Task OnRunFinishing() => Task.CompletedTask;
    }

    public class CicloDeVidaGerenciamentoTrabalho(NavigationController navigationController,
        Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, Void, ResultadoCicloDeVidaGerenciamentoTrabalho>> fabrica)
    {
        public Task<ResultadoCicloDeVidaGerenciamentoTrabalho> RunAsync(Void input) =>
            navigationController.PushAsync(fabrica.Create(), input);
    }
}

namespace Solribex.Aplicacao.Login.Apresentacao.Login.PainelDeControle
{
    public class CicloDeVidaLogin : IDisposable
    {
        public bool Encerrado { get; private set; }

        public void Dispose() => Encerrado = true;
    }
}
