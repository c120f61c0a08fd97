// Stand-ins for the maker's base vehicle screens. A screen runs with the device session: it hands
// the session to its application model and selects the session's device in the monitor. The
// configuration screen's Exibir...Veiculo commands push the page the matching factory creates, with
// the controller's identity as input.
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

public abstract class AplicativoVeiculo : ModeloApresentacaoBase<SessaoDoDispositivo, Void>
{
    protected AplicativoVeiculo(Bus bus, MessageDialog messageDialog, SynchronizationContext synchronizationContext,
        NavigationController navigationController, ModeloAplicacaoControladorVeiculo modeloAplicacaoControladorVeiculo)
        : base(bus, messageDialog, navigationController)
    {
        SynchronizationContext = synchronizationContext;
        ModeloAplicacaoControladorVeiculo = modeloAplicacaoControladorVeiculo;
        ComandoFinalizar = modeloAplicacaoControladorVeiculo.ComandoFinalizar;
    }

    public SynchronizationContext SynchronizationContext { get; }

    public ModeloAplicacaoControladorVeiculo ModeloAplicacaoControladorVeiculo { get; }

    public MonitorDispositivos MonitorDispositivos => ModeloAplicacaoControladorVeiculo.MonitorDispositivos;

    public SessaoDoDispositivo SessaoDoDispositivo { get; private set; }

    public ICommand ComandoFinalizar { get; }

    protected override Task OnRunStarting(SessaoDoDispositivo input)
    {
        SessaoDoDispositivo = input;
        ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo = input;
        MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionar(input.Identidade.IdentidadeDispositivo);
        return Task.CompletedTask;
    }

    protected override Task OnRunFinishing() => Task.CompletedTask;
}

public class ConfiguracaoVeiculo : AplicativoVeiculo
{
    public ConfiguracaoVeiculo(Bus bus, MessageDialog messageDialog, SynchronizationContext synchronizationContext,
        NavigationController navigationController, ModeloAplicacaoControladorVeiculo modeloAplicacaoControladorVeiculo,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculo<ModeloAplicacaoControladorVeiculoGuia>, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoVeiculo,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoGps, IdentidadeDispositivoControlando, Void>> fabricaGpsVeiculo,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoBarraDeLuz, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoBarraDeLuzVeiculo,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoImplemento, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoImplementoVeiculo,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecao, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoSecaoVeiculo,
        Factory<PresenterBase<ModeloApresentacaoDeslocamentoAntena, IdentidadeDispositivoControlando, Void>> fabricaDeslocamentoAntenaVeiculo)
        : base(bus, messageDialog, synchronizationContext, navigationController, modeloAplicacaoControladorVeiculo)
    {
        ComandoAlterarCorteSecao = modeloAplicacaoControladorVeiculo.ComandoAlterarCorteSecao;
        ExibirConfiguracaoVeiculo = Exibir(fabricaConfiguracaoVeiculo);
        ExibirConfiguracaoBarraDeLuzVeiculo = Exibir(fabricaConfiguracaoBarraDeLuzVeiculo);
        ExibirConfiguracaoImplementoVeiculo = Exibir(fabricaConfiguracaoImplementoVeiculo);
        ExibirConfiguracaoSecaoVeiculo = Exibir(fabricaConfiguracaoSecaoVeiculo);
    }

    public ICommand ComandoAlterarCorteSecao { get; }

    public ICommand ExibirConfiguracaoVeiculo { get; }

    public ICommand ExibirConfiguracaoBarraDeLuzVeiculo { get; }

    public ICommand ExibirConfiguracaoImplementoVeiculo { get; }

    public ICommand ExibirConfiguracaoSecaoVeiculo { get; }

    private SynchronizedCommand Exibir<TPagina>(Factory<PresenterBase<TPagina, IdentidadeDispositivoControlando, Void>> fabrica)
        where TPagina : ModeloApresentacaoBase<IdentidadeDispositivoControlando, Void> =>
        new(() => NavigationController.PushAsync(fabrica.Create(), ModeloAplicacaoControladorVeiculo.Identidade));
}

public class VeiculoGuia(Bus bus, MessageDialog messageDialog, SynchronizationContext synchronizationContext,
    NavigationController navigationController, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia,
    Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculo<ModeloAplicacaoControladorVeiculoGuia>, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoVeiculo,
    Factory<PresenterBase<ModeloApresentacaoConfiguracaoGps, IdentidadeDispositivoControlando, Void>> fabricaGpsVeiculo,
    Factory<PresenterBase<ModeloApresentacaoConfiguracaoBarraDeLuz, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoBarraDeLuzVeiculo,
    Factory<PresenterBase<ModeloApresentacaoConfiguracaoImplemento, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoImplementoVeiculo,
    Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecao, IdentidadeDispositivoControlando, Void>> fabricaConfiguracaoSecaoVeiculo,
    Factory<PresenterBase<ModeloApresentacaoDeslocamentoAntena, IdentidadeDispositivoControlando, Void>> fabricaDeslocamentoAntenaVeiculo)
    : ConfiguracaoVeiculo(bus, messageDialog, synchronizationContext, navigationController, modeloAplicacaoControladorVeiculoGuia,
        fabricaConfiguracaoVeiculo, fabricaGpsVeiculo, fabricaConfiguracaoBarraDeLuzVeiculo, fabricaConfiguracaoImplementoVeiculo,
        fabricaConfiguracaoSecaoVeiculo, fabricaDeslocamentoAntenaVeiculo)
{
    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; } = modeloAplicacaoControladorVeiculoGuia;
}

public class VeiculoNenhum(Bus bus, MessageDialog messageDialog, SynchronizationContext synchronizationContext,
    NavigationController navigationController, ModeloAplicacaoControladorVeiculoNenhum modeloAplicacaoControladorVeiculoNenhum)
    : AplicativoVeiculo(bus, messageDialog, synchronizationContext, navigationController, modeloAplicacaoControladorVeiculoNenhum);
