// Stand-in for the host application: registers what the real host app would, around the library's
// GuideCoreContainerBuilder: the framework services, the application models, the login lifecycles,
// the vehicle configuration pages and the device and server stand-ins, which it starts with the bus.
using Microsoft.Extensions.DependencyInjection;
using Solribex.Aplicacao.Login.Apresentacao.AvisoSistema;
using Solribex.Aplicacao.Login.Apresentacao.GerenciamentoTrabalho.PainelDeControle;
using Solribex.Aplicacao.Login.Apresentacao.Login.PainelDeControle;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Embarcado.Componentes.ModuloSimulado;
using Solribex.Presentation.View;

namespace Solribex.Host;

public class HostContainerBuilder : ContainerBuilder
{
    public override void Register(IServiceCollection services)
    {
        services.AddSingleton<SynchronizationContext, SynchronizationContextImediato>();
        services.AddSingleton<SerialPortFactory>();
        services.AddSingleton<ComponenteSensorPosicao>();
        services.AddSingleton<RegistroDispositivoAplicativoVeiculo>();
        services.AddSingleton<RepositorioOperacao>();
        services.AddSingleton(provider =>
        {
            var bus = new Bus();
            provider.GetRequiredService<ComponenteSensorPosicao>().Registrar(bus);
            provider.GetRequiredService<RegistroDispositivoAplicativoVeiculo>().Registrar(bus);
            provider.GetRequiredService<RepositorioOperacao>().Registrar(bus);
            return bus;
        });
        services.AddSingleton<MessageDialog>();
        services.AddSingleton<NavigationController>();
        services.AddSingleton<MonitorDispositivos>();
        services.AddSingleton<ModeloAplicacaoControladorVeiculoGuia>();
        services.AddSingleton<ModeloAplicacaoControladorVeiculoNenhum>();
        services.AddSingleton<CicloDeVidaLogin>();
        services.AddSingleton<CicloDeVidaGerenciamentoTrabalho>();
        services.AddTransient<ModeloApresentacaoGerenciamentoTrabalho>();
        services.AddTransient<ModeloApresentacaoAvisoSistema>();
        services.AddTransient<AvisoSistemaPresenter>();
        services.AddSingleton<ModeloApresentacaoConfiguracaoBarraDeLuz>();
        services.AddSingleton<ModeloApresentacaoConfiguracaoImplemento>();
        services.AddSingleton<ModeloApresentacaoDeslocamentoAntena>();
        services.AddSingleton<ModeloApresentacaoConfiguracaoSecao>();
        services.AddSingleton<ModeloApresentacaoConfiguracaoGps>();
    }
}

/// <summary>The host's UI context: with no UI thread here, a posted callback runs at once.</summary>
public class SynchronizationContextImediato : SynchronizationContext
{
    /// <summary>
    /// The base SynchronizationContext would queue the callback to the thread pool; this one runs
    /// it on the posting thread before returning.
    /// </summary>
    public override void Post(SendOrPostCallback d, object state) => d(state);
}
