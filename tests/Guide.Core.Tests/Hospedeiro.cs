/*
 * Builds one dependency container from the host, the guide core and a serial-port factory fixed to
 * the names a test passes, and gives tests a small driver over it. Screens are started by
 * resolving their presenter and pushing it with a session tied to the static device identity, so
 * assertions can query components by that same identity. Commands run through the navigation
 * stack, and any system warning they open is answered while they are still pending. Each instance
 * owns its container and releases it on dispose.
 */
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Aplicacao.Login.Apresentacao.AvisoSistema;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Host;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.Guide.Core.InversaoDependencia;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Void = Solribex.Void;

namespace Guide.Core.Tests;

/// <summary>
/// The container as the example builds it, with the serial ports a test names.
/// </summary>
internal sealed class Hospedeiro : IDisposable
{
    /// <summary>
    /// Static, so assertions can name the device without a host; the session below is built from
    /// the same identity.
    /// </summary>
    public static readonly IdentidadeDispositivo Dispositivo = new(7);

    public Hospedeiro(params string[] portas)
    {
        // As in the example's console host, no UI context: a page that finishes leaves the stack
        // before the call that finished it returns.
        SynchronizationContext.SetSynchronizationContext(null);
        // The third builder registers a PortasFixas instance as the SerialPortFactory, so port
        // enumeration yields exactly the names given here; with no arguments it yields none.
        Container = new ImmutableContainerBuilder(new ContainerBuilder[]
        {
            new HostContainerBuilder(),
            new GuideCoreContainerBuilder(),
            new ImmutableContainerBuilder([ContainerRegistration.CreateInstance<SerialPortFactory>(new PortasFixas(portas))])
        }).Build();
    }

    public ServiceProvider Container { get; }

    /// <summary>
    /// One session per host, reused by every screen it starts; its work session holds three
    /// lengths: 3, 3 and 2.5 metres.
    /// </summary>
    public SessaoDoDispositivo Sessao { get; } = new(new IdentidadeSessaoDoDispositivo(Dispositivo),
        new SessaoDeTrabalho([new(new Metre(3)), new(new Metre(3)), new(new Metre(2.5))]));

    public NavigationController Navegacao => Obter<NavigationController>();

    public ModeloAplicacaoControladorVeiculoGuia Modelo => Obter<ModeloAplicacaoControladorVeiculoGuia>();

    public T Obter<T>() => Container.GetRequiredService<T>();

    /// <summary>
    /// The constraint ties the screen to presenters that take this session and no result.
    /// </summary>
    public TTela Iniciar<TTela>() where TTela : ModeloApresentacaoBase<SessaoDoDispositivo, Void>
    {
        var presenter = Obter<PresenterBase<TTela, SessaoDoDispositivo, Void>>();
        // The push is started and its task discarded rather than awaited, so the call returns the
        // presenter's view model at once.
        _ = Navegacao.PushAsync(presenter, Sessao);
        return presenter.ModeloApresentacao;
    }

    public SeletorVeiculoGuia IniciarGuia() => Iniciar<SeletorVeiculoGuia>();

    /// <summary>Runs a command, and answers the system warning it opens when one is given.</summary>
    public async Task Executar(ICommand comando, OpcoesAvisoSistema? resposta = null)
    {
        // Started without awaiting, so that a warning the command opens can be answered while it
        // is still pending; the cast requires every command passed in to be a SynchronizedCommand.
        var execucao = ((SynchronizedCommand)comando).ExecuteAsync(null);
        if (resposta is { } opcao)
        {
            // Fails the test when the top page is not a system warning, for example when the
            // command opened none.
            var aviso = Assert.IsType<ModeloApresentacaoAvisoSistema>(Navegacao.Topo);
            await (opcao == OpcoesAvisoSistema.Sim ? aviso.ComandoSim : aviso.ComandoNao).ExecuteAsync(null);
        }

        // Awaited last, so the command's own result or exception surfaces after any warning has
        // been answered.
        await execucao;
    }

    public static async Task Esperar(Func<bool> condicao)
    {
        // Polls at most 100 times, 50 ms apart, about five seconds in all; the final assert checks
        // once more, so a condition that turned true after the last poll still passes.
        for (var i = 0; i < 100 && !condicao(); i++) await Task.Delay(50);
        Assert.True(condicao());
    }

    public void Dispose() => Container.Dispose();

    private sealed class PortasFixas(string[] portas) : SerialPortFactory
    {
        /// <summary>
        /// Returns the captured array as it is, with no filtering or copy.
        /// </summary>
        public override IEnumerable<string> GetPortNames() => portas;
    }
}
