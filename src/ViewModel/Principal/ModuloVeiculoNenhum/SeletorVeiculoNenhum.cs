/*
 * Presents the VeiculoNenhum vehicle model by owning four central content view models (operation,
 * navigation, configuration and report) and switching which one is current. The constructor builds
 * the four contents, each given this instance, and lists them in ConteudosPrincipais. It then
 * wires the display and back commands and finally selects operation, so ConteudoAtual is set from
 * the start. Each display command sets EnumTiposDeTelas first and then ConteudoAtual, and both
 * raise change notifications only on a real change. The three InicializarSetup methods send a
 * position-sensor setup message over the bus and return true when the reply is NENHUM; otherwise
 * they show an error dialog and return false.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Controladores.Guide.Core.EnumTelas;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.Components.Seletor;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;

public class SeletorVeiculoNenhum : VeiculoNenhum, ISeletorModeloApresentacaoVeiculo
{
    /// <summary>
    /// The four content view models are created once in the constructor and reused on every switch,
    /// so each keeps its own state while another screen is shown.
    /// </summary>
    private readonly ConteudoCentralConfiguracaoVeiculoNenhumViewModel configuracaoNenhum;
    private readonly ConteudoCentralNavegacaoVeiculoNenhumViewModel navegacaoNenhum;
    private readonly ConteudoCentralOperacaoVeiculoNenhumViewModel operacaoNenhum;
    private readonly ConteudoCentralRelatorioVeiculoNenhumViewModel relatorioNenhum;
    /// <summary>
    /// Kept for the error dialogs of the file and FlightGear setups.
    /// </summary>
    private readonly MessageDialog messageDialog;
    /// <summary>
    /// Backing field for ConteudoAtual; it always points at one of the four content fields once the
    /// constructor has finished.
    /// </summary>
    private IModeloApresentacaoConteudoPrincipal _ConteudoAtual;
    private ICommand _ExibirTrabalho;
    private ICommand _Sair;
    private EnumTiposDeTelas _EnumTiposDeTelas;
    private float _VelocidadeVisivel;
    private ICommand _BotaoMostrarOcultarBordadura;
    private ICommand _BotaoMostrarOcultarMargemBordadura;
    private ICommand _BotaoRealinharBordadura;
    private bool _PontoACriado;
    private bool _PontoBCriado;
    private ICommand _BotaoOcultarExibirBandeira;
    private ICommand _BotaoCorteManual;
    private ICommand _BotaoManobra;
    private ICommand _BotaoImportarLinhas;
    private ICommand _BotaoImportarBordadura;

    public SeletorVeiculoNenhum(Bus bus, MessageDialog messageDialog, SynchronizationContext synchronizationContext, NavigationController navigationController, ModeloAplicacaoControladorVeiculoNenhum modeloAplicacaoControladorVeiculoNenhum, Factory<PresenterBase<InformacaoDoGpsViewModel, Void, Void>> fabricaInformacaoDoGps, Factory<PresenterBase<InformacaoDoSistemaViewModel, Void, Void>> fabricaInformacaoDoSistema) : base(bus, messageDialog, synchronizationContext, navigationController, modeloAplicacaoControladorVeiculoNenhum)
    {
        this.messageDialog = messageDialog;

        // Each content receives this selector, so the contents must be built before they can be
        // listed in ConteudosPrincipais or selected.
        operacaoNenhum = new ConteudoCentralOperacaoVeiculoNenhumViewModel(this);
        navegacaoNenhum = new ConteudoCentralNavegacaoVeiculoNenhumViewModel(this);
        configuracaoNenhum = new ConteudoCentralConfiguracaoVeiculoNenhumViewModel(this, navigationController, fabricaInformacaoDoGps, fabricaInformacaoDoSistema);
        relatorioNenhum = new ConteudoCentralRelatorioVeiculoNenhumViewModel(this);

        // The list is fixed at construction and keeps this order: operation, navigation,
        // configuration, report.
        ConteudosPrincipais = new ObservableCollection<IModeloApresentacaoConteudoPrincipal> { operacaoNenhum, navegacaoNenhum, configuracaoNenhum, relatorioNenhum };

        // Each display command wraps one of the private Task methods below, so running a command
        // only swaps the screen type and the current content.
        ExibirConfiguracao = new SynchronizedCommand(TaskExibirConfiguracao, SynchronizationBehavior.Current, true); 
        ExibirNavegacao = new SynchronizedCommand(TaskExibirNavegacao, SynchronizationBehavior.Current, true);
        ExibirOperacao = new SynchronizedCommand(TaskExibirOperacao, SynchronizationBehavior.Current, true); 
        ExibirRelatorio = new SynchronizedCommand(TaskExibirRelatorio, SynchronizationBehavior.Current, true);

        // The back command pops this view model from the navigation controller through TaskVoltar.
        BotaoVoltarMenu = new SynchronizedCommand(TaskVoltar, SynchronizationBehavior.Current, true);

        // Runs after operacaoNenhum is assigned, so the initial content is operation rather than
        // null; moving this call above the field assignments would set ConteudoAtual to null.
        TaskExibirOperacao();
    }

    public IModeloApresentacaoConteudoPrincipal ConteudoAtual
    {
        get => _ConteudoAtual;
        set
        {
            // Equals skips the assignment and the notification when the same content is selected
            // again, for example when ExibirOperacao runs while operation is already shown.
            if (Equals(_ConteudoAtual, value)) return;
            _ConteudoAtual = value;
            OnPropertyChanged(nameof(ConteudoAtual));
        }
    }

    public ObservableCollection<IModeloApresentacaoConteudoPrincipal> ConteudosPrincipais { get; }
    public ICommand ExibirTrabalho { get => _ExibirTrabalho; set { if (Equals(_ExibirTrabalho, value)) return; _ExibirTrabalho = value; OnPropertyChanged(nameof(ExibirTrabalho)); } }
    public ICommand ExibirOperacao { get; }
    public ICommand ExibirRelatorio { get; }
    public ICommand ExibirConfiguracao { get; }
    public ICommand ExibirNavegacao { get; }
    public ICommand BotaoTipoDeLinha { get; }
    public ICommand BotaoRetaAB { get; }
    public ICommand BotaoCurvaAB { get; }
    public ICommand BotaoTiroReto { get; }
    public ICommand BotaoPontoA { get; }
    public ICommand BotaoPontoB { get; }
    public ICommand BotaoRealinhar { get; }
    public ICommand BotaoPower { get; }
    public ICommand BotaoRealinharDireita { get; }
    public ICommand BotaoRealinharEsquerda { get; }
    public ICommand BotaoCriarBandeira { get; }
    public ICommand BotaoGravarCurva { get; }
    public ICommand Sair { get => _Sair; set { if (Equals(_Sair, value)) return; _Sair = value; OnPropertyChanged(nameof(Sair)); } }
    public ICommand BotaoCurvaLivre { get; }
    public ICommand BotaoCorteAutomatico { get; }
    public ICommand BotaoPilotoAutomatico { get; }
    public ICommand BotaoVoltarMenu { get; }
    public ICommand BotaoBussola { get; }
    public ICommand BotaoReajustar { get; }
    public ICommand BotaoGravarCurvaLivre { get; }
    public ICommand BotaoCriarBordadura { get; }

    /// <summary>
    /// The enum is compared with ==, so selecting the current screen again raises no
    /// PropertyChanged.
    /// </summary>
    public EnumTiposDeTelas EnumTiposDeTelas { get => _EnumTiposDeTelas; set { if (_EnumTiposDeTelas == value) return; _EnumTiposDeTelas = value; OnPropertyChanged(nameof(EnumTiposDeTelas)); } }
    public ICommand Voltar { get; }
    /// <summary>
    /// The float is compared exactly, so any change, even 0.0001, raises PropertyChanged.
    /// </summary>
    public float VelocidadeVisivel { get => _VelocidadeVisivel; set { if (_VelocidadeVisivel == value) return; _VelocidadeVisivel = value; OnPropertyChanged(nameof(VelocidadeVisivel)); } }
    public ICommand BotaoApagarLinhaGerenciarAB { get; }
    public ICommand BotaoGerenciarAB { get; }
    public ICommand BotaoGerenciarABReta { get; }
    public ICommand BotaoMostrarOcultarBordadura { get => _BotaoMostrarOcultarBordadura; set { if (Equals(_BotaoMostrarOcultarBordadura, value)) return; _BotaoMostrarOcultarBordadura = value; OnPropertyChanged(nameof(BotaoMostrarOcultarBordadura)); } }
    public ICommand BotaoMostrarOcultarMargemBordadura { get => _BotaoMostrarOcultarMargemBordadura; set { if (Equals(_BotaoMostrarOcultarMargemBordadura, value)) return; _BotaoMostrarOcultarMargemBordadura = value; OnPropertyChanged(nameof(BotaoMostrarOcultarMargemBordadura)); } }
    public ICommand BotaoRealinharBordadura { get => _BotaoRealinharBordadura; set { if (Equals(_BotaoRealinharBordadura, value)) return; _BotaoRealinharBordadura = value; OnPropertyChanged(nameof(BotaoRealinharBordadura)); } }
    /// <summary>
    /// PontoACriado and PontoBCriado are plain flags with change notification; nothing in this
    /// class sets them.
    /// </summary>
    public bool PontoACriado { get => _PontoACriado; set { if (_PontoACriado == value) return; _PontoACriado = value; OnPropertyChanged(nameof(PontoACriado)); } }
    public bool PontoBCriado { get => _PontoBCriado; set { if (_PontoBCriado == value) return; _PontoBCriado = value; OnPropertyChanged(nameof(PontoBCriado)); } }
    public ICommand BotaoOcultarExibirBandeira { get => _BotaoOcultarExibirBandeira; set { if (Equals(_BotaoOcultarExibirBandeira, value)) return; _BotaoOcultarExibirBandeira = value; OnPropertyChanged(nameof(BotaoOcultarExibirBandeira)); } }
    public ICommand BotaoCorteManual { get => _BotaoCorteManual; set { if (Equals(_BotaoCorteManual, value)) return; _BotaoCorteManual = value; OnPropertyChanged(nameof(BotaoCorteManual)); } }
    public ICommand BotaoManobra { get => _BotaoManobra; set { if (Equals(_BotaoManobra, value)) return; _BotaoManobra = value; OnPropertyChanged(nameof(BotaoManobra)); } }
    public ICommand BotaoImportarLinhas { get => _BotaoImportarLinhas; set { if (Equals(_BotaoImportarLinhas, value)) return; _BotaoImportarLinhas = value; OnPropertyChanged(nameof(BotaoImportarLinhas)); } }
    public ICommand BotaoImportarBordadura { get => _BotaoImportarBordadura; set { if (Equals(_BotaoImportarBordadura, value)) return; _BotaoImportarBordadura = value; OnPropertyChanged(nameof(BotaoImportarBordadura)); } }

    /// <summary>
    /// Returns false at once for a null session, before anything is sent over the bus.
    /// </summary>
    public async Task<bool> InicializarSetupArquivoVeiculo(SessaoDoDispositivo sessaoDoDispositivo)
    {
        if (sessaoDoDispositivo is null) return false;

        // The device identity in the message comes from the SessaoDoDispositivo property, not from
        // the parameter; the reply is an AvisosComponenteSimulado value.
        var avisoSimulador = await Bus.Send(new AlterarSensorPosicaoArquivo(SessaoDoDispositivo.Identidade.IdentidadeDispositivo, 50, String.Empty));

        // NENHUM is the only reply treated as success; any other value falls through to the error
        // dialog.
        if (avisoSimulador == AvisosComponenteSimulado.NENHUM) return true;

        // The dialog body is the enum name of the returned warning, and the method reports false
        // only after the dialog completes.
        await messageDialog.ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao", avisoSimulador.ToString(), EventLevel.Error, MessageDialogResult.OK);

        return false;
    }
    public async Task<bool> InicializarSetupFlightGearVeiculo(SessaoDoDispositivo sessaoDoDispositivo)
    {
        if (sessaoDoDispositivo is null) return false;

        var avisoSimulador = await Bus.Send(new AlterarSensorPosicaoFligthGear(SessaoDoDispositivo.Identidade.IdentidadeDispositivo, true, "127.0.0.1", true));

        if (avisoSimulador == AvisosComponenteSimulado.NENHUM) return true;

        await messageDialog.ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao FligthGear", avisoSimulador.ToString(), EventLevel.Error, MessageDialogResult.OK);

        return false;
    }

    /// <summary>
    /// Chooses the serial port, baud rate and antenna type from the stored device-application
    /// parameters, falling back to fixed defaults.
    /// </summary>
    public async Task<bool> InicializarSetupPortaSerialVeiculo(SessaoDoDispositivo sessaoDoDispositivo)
    {
        if (sessaoDoDispositivo is null) return false;

        // Fetches the device-application record for this device, or initializes one; both identity
        // arguments come from the SessaoDoDispositivo property.
        var consultaDispAplicativo = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(Bus, SessaoDoDispositivo.Identidade.IdentidadeDispositivo, SessaoDoDispositivo.Identidade.IdentidadeDispositivo, default);

        AvisosComponenteSimulado avisosComponenteSimulado;

        // TryGetValue succeeds only when the lookup produced a record; the error output is
        // discarded.
        if (consultaDispAplicativo.TryGetValue(out var dispositivoAplicativo, out _))
        {
            // Each parameter falls back on its own through ??. For example, with Porta null,
            // Baudrate 9600 and TipoAntena null, the message carries "dev/ttyHSL1", 9600 and
            // AntenaRTK.
            avisosComponenteSimulado = await Bus.Send(new AlterarSensorPosicaoPrecisoSerial(sessaoDoDispositivo.Identidade.IdentidadeDispositivo, true,
                dispositivoAplicativo.Parametros.Porta ?? "dev/ttyHSL1", dispositivoAplicativo.Parametros.Baudrate ?? 115200u, true, dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.AntenaRTK));
        }
        else
        {
            // When no record is available, all three values take the same defaults used as
            // fallbacks above.
            avisosComponenteSimulado = await Bus.Send(new AlterarSensorPosicaoPrecisoSerial(sessaoDoDispositivo.Identidade.IdentidadeDispositivo, true,
                "dev/ttyHSL1", 115200u, true, TipoSensorPosicao.AntenaRTK));
        }
         
        // As in the other setups, only NENHUM returns true.
        if (avisosComponenteSimulado == AvisosComponenteSimulado.NENHUM) return true;
         
        // Shows the error through the MessageDialog property rather than the messageDialog field
        // used by the other two setups.
        await MessageDialog.ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao Serial", avisosComponenteSimulado.ToString(), EventLevel.Error, MessageDialogResult.OK);
         
        return false;
    }

    /// <summary>
    /// The screen methods run synchronously and return a completed task to fit the Task-based
    /// command signature. Each sets the screen type before the content, so listeners of
    /// ConteudoAtual already see the matching EnumTiposDeTelas.
    /// </summary>
    private Task TaskExibirOperacao()
    {
        EnumTiposDeTelas = EnumTiposDeTelas.Operacao;
        ConteudoAtual = operacaoNenhum;
        return Task.CompletedTask;
    }

    private Task TaskExibirRelatorio()
    {
        EnumTiposDeTelas = EnumTiposDeTelas.Relatorio;
        ConteudoAtual = relatorioNenhum;
        return Task.CompletedTask;
    }

    private Task TaskExibirConfiguracao()
    {
        EnumTiposDeTelas = EnumTiposDeTelas.Configuracao;
        ConteudoAtual = configuracaoNenhum;
        return Task.CompletedTask;
    }

    private Task TaskExibirNavegacao()
    {
        EnumTiposDeTelas = EnumTiposDeTelas.Navegacao;
        ConteudoAtual = navegacaoNenhum;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Asks the navigation controller to pop this view model and waits until the pop finishes.
    /// </summary>
    private async Task TaskVoltar()
    {
        await NavigationController.PopAsync(this);
    }

    /// <summary>
    /// Explicit interface member that forwards to the inherited MonitorDispositivos, so callers
    /// holding ISeletorModeloApresentacaoVeiculo see the same monitor.
    /// </summary>
    MonitorDispositivos ISeletorModeloApresentacaoVeiculo.MonitorDispositivos => MonitorDispositivos;
}
