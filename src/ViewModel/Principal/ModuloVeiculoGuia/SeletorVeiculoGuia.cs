/*
 * Drives the main screen of a vehicle guidance controller. It builds four central content view
 * models (configuration, operation, navigation, report), keeps one of them in ConteudoAtual, and
 * turns button presses into commands on ModeloAplicacaoControladorVeiculoGuia. A few local flags
 * (criandoBordadura, pontoACriado, pontoBCriado, exibirOcultarBordadura) decide whether a press
 * acts at once, flips a state, or first asks for confirmation through a system notice presenter.
 * Bus handlers registered in the constructor react to controller start, border creation and device
 * session changes, and a session change restarts the controller. OnRunStarting sets up the
 * FlightGear position sensor simulator and then starts the controller if none exists.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Aplicacao.Login.Apresentacao.GerenciamentoTrabalho.PainelDeControle;
using Solribex.Aplicacao.Login.Apresentacao.Login.PainelDeControle;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.Guide.Core.EnumTelas;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Configuracao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AlarmesPopUp;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.ListaDeLinhasPopUp;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.Mensagens;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Mathematics.Model;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Eventos;
using Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.Components.Seletor;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;
using Solribex.Validation;
using AvisoSistema = Solribex.Aplicacao.Login.Apresentacao.AvisoSistema;

#endregion

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia
{
    /// <summary>
    /// Passes the bus, dialog, synchronization context, navigation controller, guidance application
    /// model and six vehicle configuration factories on to VeiculoGuia. Only the remaining
    /// dependencies are kept in this class.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S107:Methods should not have too many parameters", Justification = "It's only used for Dependency Injection")]
    [SuppressMessage("ReSharper", "BaseMethodCallWithDefaultParameter")]
    public class SeletorVeiculoGuia : VeiculoGuia, ISeletorModeloApresentacaoVeiculo
    {
        /// <summary>
        /// How long a realign menu stays open before its timer closes it.
        /// </summary>
        private const int TempoMenuRealinhamentoMs = 3000;

        /// <summary>
        /// Used once, by TaskExibirBuscaGerenciarLinhasAb, to create the AB line list pop-up. The
        /// presenter it creates is kept in paginaListaDeLinhasABPopUp and reused.
        /// </summary>
        private readonly Factory<PresenterBase<PaginaListaDeLinhasABPopUpViewModel, Void, Void>>
            fabricaPaginaListaDeLinhasABPopUp;

        /// <summary>
        /// Creates the GPS alarm pop-up the first time a matching alarm arrives. The result is
        /// cached in alarmeGpsPopUp.
        /// </summary>
        private readonly Factory<PresenterBase<AlarmeGpsPopUpViewModel, Void, Void>>
            fabricaAlarmeGpsPopUp;

        /// <summary>
        /// The four content view models below are built in the constructor with this selector as
        /// their owner. The Exibir* tasks switch ConteudoAtual between them.
        /// </summary>
        private readonly ConteudoCentralConfiguracaoVeiculoGuiaViewModel configuracaoGuia;

        /// <summary>
        /// Also holds the menu flags (MenuCorteSecao, MenuManobra, MenuBussola, realign menus) that
        /// several button tasks open and close.
        /// </summary>
        private readonly ConteudoCentralNavegacaoVeiculoGuiaViewModel navegacaoGuia;

        private readonly ConteudoCentralOperacaoVeiculoGuiaViewModel operacaoGuia;

        private readonly ConteudoCentralRelatorioVeiculoGuiaViewModel relatorioGuia;

        /// <summary>
        /// Run by TaskExibirTrabalho, and only after the current controller has been finished.
        /// </summary>
        private readonly CicloDeVidaGerenciamentoTrabalho lifecycleGerenciamentoTrabalho;

        /// <summary>
        /// Disposed by TaskExibirTrabalho when the work management lifecycle ends with the
        /// NomeUsuario option.
        /// </summary>
        private readonly CicloDeVidaLogin lifecycleLogin;

        /// <summary>
        /// Shows the simulator setup errors and the exit question.
        /// </summary>
        private readonly MessageDialog messageDialog;

        /// <summary>
        /// Holds the three bus handler registrations made in the constructor.
        /// </summary>
        private readonly IDisposable disposable;

        /// <summary>
        /// Creates a new confirmation presenter each time a press must be confirmed: re-marking
        /// point A or B, or closing a border.
        /// </summary>
        private readonly Factory<AvisoSistema.AvisoSistemaPresenter> fabricaAvisoSistemaPresenter;

        /// <summary>
        /// True from the press that starts a border until that border is closed. It is cleared by a
        /// confirmed close or by an EventoVeiculoBordaduraCriada reporting BordaduraCriada. While
        /// it is true, the border button asks to close instead of starting a new border.
        /// </summary>
        private bool criandoBordadura;

        /// <summary>
        /// Local show/hide state of the border. The first press executes the model command with
        /// null and sets it true. The next press executes it with false and sets it false.
        /// </summary>
        private bool exibirOcultarBordadura;

        /// <summary>
        /// Set only by the PontoACriado event and never cleared here. After the first point A
        /// exists, every later press of the point A button asks for confirmation first.
        /// </summary>
        private bool pontoACriado;

        /// <summary>
        /// Set by the PontoBCriado event. A confirmed new point A clears it, so the next press of
        /// point B marks without asking.
        /// </summary>
        private bool pontoBCriado = false;

        /// <summary>
        /// Created lazily on the first request and reused afterwards.
        /// </summary>
        private PresenterBase<PaginaListaDeLinhasABPopUpViewModel,
            Void, Void> paginaListaDeLinhasABPopUp;

        /// <summary>
        /// Cached GPS alarm pop-up. It is never recreated once built.
        /// </summary>
        private PresenterBase<AlarmeGpsPopUpViewModel, Void, Void> alarmeGpsPopUp;

        /// <summary>
        /// One-shot timer that closes the border realign menu. Each press of the border realign
        /// button replaces it.
        /// </summary>
        private Timer timerRealinharBordadura;

        private IModeloApresentacaoConteudoPrincipal conteudoAtual;

        private ICommand exibirTrabalho;

        private ICommand sair;

        /// <summary>
        /// Screen kind that the Exibir* tasks set together with ConteudoAtual.
        /// </summary>
        private EnumTiposDeTelas enumTiposDeTelas;

        /// <summary>
        /// Backing fields for the command properties that raise change notifications. The
        /// constructor assigns each one through its setter.
        /// </summary>
        private ICommand botaoMostrarOcultarBordadura;

        private ICommand botaoMostrarOcultarMargemBordadura;

        private ICommand botaoRealinharBordadura;

        private ICommand botaoOcultarExibirBandeira;

        private ICommand botaoCorteManual;

        private ICommand botaoManobra;

        private ICommand botaoImportarLinhas;

        private ICommand botaoImportarBordadura;

        public SeletorVeiculoGuia(Bus bus,
            MessageDialog messageDialog, SynchronizationContext synchronizationContext,
            NavigationController navigationController,
            CicloDeVidaLogin lifecycleLogin,
            CicloDeVidaGerenciamentoTrabalho lifecycleGerenciamentoTrabalho,
            ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia,
            Factory<PresenterBase<PaginaListaDeLinhasABPopUpViewModel, Void, Void>>
                fabricaPaginaListaDeLinhasABPopUp,
            Factory<PresenterBase<AlarmeGpsPopUpViewModel, Void, Void>>
                fabricaAlarmeGpsPopUp,
            Factory<PresenterBase<ConfiguracaoVeiculoGpsViewModel, Void, Void>>
                fabricaConfiguracaoDoGps,
            Factory<PresenterBase<InformacaoDoGpsViewModel, Void, Void>>
                fabricaInformacaoDoGps,
            Factory<PresenterBase<InformacaoDoSistemaViewModel, Void, Void>>
                fabricaInformacaoDoSistema,
            Factory<PresenterBase<
                ModeloApresentacaoConfiguracaoVeiculo<ModeloAplicacaoControladorVeiculoGuia>,
                IdentidadeDispositivoControlando, Void>>
                fabricaConfiguracaoVeiculo,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoBarraDeLuz, IdentidadeDispositivoControlando, Void>>
                fabricaConfiguracaoBarraDeLuzVeiculo,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoImplemento, IdentidadeDispositivoControlando, Void>>
                fabricaConfiguracaoImplementoVeiculo,
            Factory<PresenterBase<ModeloApresentacaoDeslocamentoAntena, IdentidadeDispositivoControlando, Void>>
                fabricaDeslocamentoAntenaVeiculo,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecao, IdentidadeDispositivoControlando, Void>>
                fabricaConfiguracaoSecaoVeiculo,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoGps, IdentidadeDispositivoControlando, Void>>
                fabricaGpsVeiculo,
            Factory<AvisoSistema.AvisoSistemaPresenter> fabricaAvisoSistemaPresenter)
            : base(bus, messageDialog,
                synchronizationContext, navigationController, modeloAplicacaoControladorVeiculoGuia,
                fabricaConfiguracaoVeiculo, fabricaGpsVeiculo,
                fabricaConfiguracaoBarraDeLuzVeiculo, fabricaConfiguracaoImplementoVeiculo,
                fabricaConfiguracaoSecaoVeiculo, fabricaDeslocamentoAntenaVeiculo
            )
        {
            // Only the bus is checked here. The other dependencies are stored or passed on as
            // given.
            Requires.NotNull(bus, nameof(bus));

            this.messageDialog = messageDialog;
            this.fabricaAvisoSistemaPresenter = fabricaAvisoSistemaPresenter;

            this.fabricaPaginaListaDeLinhasABPopUp = fabricaPaginaListaDeLinhasABPopUp;
            this.fabricaAlarmeGpsPopUp = fabricaAlarmeGpsPopUp;

            this.lifecycleGerenciamentoTrabalho = lifecycleGerenciamentoTrabalho;
            this.lifecycleLogin = lifecycleLogin;

            // Only the configuration content receives the GPS configuration, GPS information and
            // system information factories.
            configuracaoGuia = new ConteudoCentralConfiguracaoVeiculoGuiaViewModel(this, navigationController,
                synchronizationContext, fabricaConfiguracaoDoGps, fabricaInformacaoDoGps, fabricaInformacaoDoSistema);

            // The navigation content gets the system notice factory, so it can raise its own
            // confirmation dialogs.
            navegacaoGuia = new ConteudoCentralNavegacaoVeiculoGuiaViewModel(this,
                modeloAplicacaoControladorVeiculoGuia, navigationController, fabricaAvisoSistemaPresenter);

            operacaoGuia = new ConteudoCentralOperacaoVeiculoGuiaViewModel(this, modeloAplicacaoControladorVeiculoGuia);

            // The report content is the only one of the four that receives the bus.
            relatorioGuia =
                new ConteudoCentralRelatorioVeiculoGuiaViewModel(bus, this, modeloAplicacaoControladorVeiculoGuia);

            // The collection order is configuration, operation, navigation, report. This order is
            // independent of which content is shown first.
            ConteudosPrincipais = new ObservableCollection<IModeloApresentacaoConteudoPrincipal>
            {
                configuracaoGuia, operacaoGuia, navegacaoGuia, relatorioGuia
            };

            // Each button is wrapped in a SynchronizedCommand around a private method of this
            // class. Most of these methods return a Task.
            ExibirConfiguracao = new SynchronizedCommand(TaskExibirConfiguracao);

            ExibirNavegacao = new SynchronizedCommand(TaskExibirNavegacao);

            ExibirOperacao = new SynchronizedCommand(TaskExibirOperacao);

            ExibirRelatorio = new SynchronizedCommand(TaskExibirRelatorio);

            BotaoRetaAB = new SynchronizedCommand(TaskComandoRetaAb);

            BotaoCurvaAB = new SynchronizedCommand(TaskComandoCurvaAb);

            BotaoPontoA = new SynchronizedCommand(TaskMarcarPontoA);

            BotaoPontoB = new SynchronizedCommand(TaskMarcarPontoB);

            BotaoRealinhar = new SynchronizedCommand(TaskRealinhar);

            BotaoCriarBandeira = new SynchronizedCommand(TaskBotaoCriarBandeira);

            BotaoCurvaLivre = new SynchronizedCommand(TaskComandoCurvaLivre);

            BotaoPilotoAutomatico = new SynchronizedCommand(TaskPilotoAutomatico);

            BotaoBussola = new SynchronizedCommand(TaskAbrirFecharBussolaTiroReto);

            // BotaoReajustar forwards straight to the model's alignment command, with no local
            // state involved.
            BotaoReajustar = new SynchronizedCommand(() =>
                ModeloAplicacaoControladorVeiculoGuia.ComandoAlinharTiroReto.Execute(null));

            BotaoCriarBordadura = new SynchronizedCommand(TaskCriarBordadura);

            // TaskExibirTrabalho is async void, so this command cannot await its completion.
            ExibirTrabalho = new SynchronizedCommand(TaskExibirTrabalho);

            BotaoGravarCurvaLivre = new SynchronizedCommand(TaskGravarCurvaLivre);

            BotaoPower = new SynchronizedCommand(TaskComandoBotaoPower);

            Sair = new SynchronizedCommand(TaskSairAplicacao);

            BotaoGerenciarAB = new SynchronizedCommand(TaskExibirBuscaGerenciarLinhasAb);

            BotaoMostrarOcultarMargemBordadura = new SynchronizedCommand(TaskMostrarOcultarMargemBordadura);

            BotaoRealinharBordadura = new SynchronizedCommand(TaskRealinharBordadura);

            BotaoMostrarOcultarBordadura = new SynchronizedCommand(TaskMostrarOcultarBordadura);

            BotaoOcultarExibirBandeira = new SynchronizedCommand(TaskBotaoOcultarExibirBandeira);

            BotaoCorteAutomatico = new SynchronizedCommand(TaskComandoSinalizacaoCorteSecao);

            BotaoCorteManual = new SynchronizedCommand(TaskComandoCorteManualSecao);

            BotaoManobra = new SynchronizedCommand(TaskComandoManobra);

            BotaoImportarBordadura = new SynchronizedCommand(TaskComandoImportarBordadura);

            BotaoImportarLinhas = new SynchronizedCommand(TaskComandoImportarLinhas);

            // Called directly so the selector opens on the configuration content with the GPS node
            // data loaded. The returned Task is already complete.
            TaskExibirConfiguracao();

            // Each registration returned by the bus goes into this container. The container is
            // then kept in the disposable field.
            ImmutableDisposableContainer container = new ImmutableDisposableContainer();

            container.Add(
                bus.RegisterEventHandler<ControladorInicializado>(
                    EventoDispositivoControladorInicializado));

            container.Add(
                bus.RegisterEventHandler<EventoVeiculoBordaduraCriada>(
                    FuncaoEventoVeiculoBordaduraCriada));

            container.Add(
                bus.RegisterEventHandler<SessaoDoDispositivoAlterada>(
                    FuncaoEventoSessaoDoDispositivoAlterada));

            disposable = container;

            // Removing this instance's handler before adding it means the handler is attached to
            // the model at most once.
            ModeloAplicacaoControladorVeiculoGuia.PontoACriado -= EventPontoACriado;


            ModeloAplicacaoControladorVeiculoGuia.PontoACriado += EventPontoACriado;

            ModeloAplicacaoControladorVeiculoGuia.PontoBCriado -= EventPontoBCriado;

            ModeloAplicacaoControladorVeiculoGuia.PontoBCriado += EventPontoBCriado;

            // The GPS alarm handler is added without an earlier removal.
            MonitorDispositivos.ApontamentoAlarmeRecebido += EventoApontamentoAlarmeGps;
        }

        #region Propriedades

        /// <summary>
        /// Notifies only when a different object is assigned. Assigning the same content again
        /// raises no PropertyChanged.
        /// </summary>
        public IModeloApresentacaoConteudoPrincipal ConteudoAtual
        {
            get => conteudoAtual;
            set
            {
                if (Equals(conteudoAtual, value)) return;
                conteudoAtual = value;
                OnPropertyChanged(nameof(ConteudoAtual));
            }
        }

        /// <summary>
        /// Explicit interface implementation that exposes the MonitorDispositivos inherited from
        /// the base class.
        /// </summary>
        MonitorDispositivos ISeletorModeloApresentacaoVeiculo
            .MonitorDispositivos
        {
            get => MonitorDispositivos;
        }

        /// <summary>
        /// Filled once in the constructor. It has no setter.
        /// </summary>
        public ObservableCollection<IModeloApresentacaoConteudoPrincipal> ConteudosPrincipais
        {
            get;
        }

        /// <summary>
        /// ExibirTrabalho and Sair have notifying setters, unlike the get-only commands. They can
        /// be replaced after construction and bindings will follow.
        /// </summary>
        public ICommand ExibirTrabalho
        {
            get => exibirTrabalho;
            set
            {
                if (Equals(exibirTrabalho, value)) return;
                exibirTrabalho = value;
                OnPropertyChanged(nameof(ExibirTrabalho));
            }
        }

        public ICommand ExibirOperacao { get; }

        public ICommand ExibirRelatorio { get; }

        public ICommand ExibirConfiguracao { get; }

        public ICommand ExibirNavegacao { get; }

        public ICommand BotaoRetaAB { get; }

        public ICommand BotaoCurvaAB { get; }

        public ICommand BotaoPontoA { get; }

        public ICommand BotaoPontoB { get; }

        public ICommand BotaoRealinhar { get; }

        public ICommand BotaoPower { get; }

        public ICommand BotaoCriarBandeira { get; }

        public ICommand Sair
        {
            get => sair;
            set
            {
                if (Equals(sair, value)) return;
                sair = value;
                OnPropertyChanged(nameof(Sair));
            }
        }

        public ICommand BotaoCurvaLivre { get; }

        public ICommand BotaoCorteAutomatico { get; }

        public ICommand BotaoTipoDeLinha { get; }

        public ICommand BotaoPilotoAutomatico { get; }

        public ICommand BotaoVoltarMenu { get; }

        public ICommand BotaoBussola { get; }

        public ICommand BotaoReajustar { get; }

        public ICommand BotaoGravarCurvaLivre { get; }

        public ICommand BotaoCriarBordadura { get; }

        public ICommand BotaoBuscarLinhaGerenciarAB { get; }

        /// <summary>
        /// Compares with == and notifies only on a real change of screen kind.
        /// </summary>
        public EnumTiposDeTelas EnumTiposDeTelas
        {
            get => enumTiposDeTelas;
            set
            {
                if (enumTiposDeTelas == value) return;
                enumTiposDeTelas = value;
                OnPropertyChanged(nameof(EnumTiposDeTelas));
            }
        }

        #endregion

        public ICommand Voltar { get; }

        public ICommand BotaoApagarLinhaGerenciarAB { get; }

        public ICommand BotaoGerenciarAB { get; }

        public ICommand BotaoGerenciarABReta { get; }


        public ICommand BotaoMostrarOcultarBordadura
        {
            get => botaoMostrarOcultarBordadura;
            set
            {
                if (Equals(botaoMostrarOcultarBordadura, value)) return;
                botaoMostrarOcultarBordadura = value;
                OnPropertyChanged(nameof(BotaoMostrarOcultarBordadura));
            }
        }


        public ICommand BotaoMostrarOcultarMargemBordadura
        {
            get => botaoMostrarOcultarMargemBordadura;
            set
            {
                if (Equals(botaoMostrarOcultarMargemBordadura, value)) return;
                botaoMostrarOcultarMargemBordadura = value;
                OnPropertyChanged(nameof(BotaoMostrarOcultarMargemBordadura));
            }
        }

        public ICommand BotaoRealinharBordadura
        {
            get => botaoRealinharBordadura;
            set
            {
                if (Equals(botaoRealinharBordadura, value)) return;
                botaoRealinharBordadura = value;
                OnPropertyChanged(nameof(BotaoRealinharBordadura));
            }
        }

        public ICommand BotaoOcultarExibirBandeira
        {
            get => botaoOcultarExibirBandeira;
            set
            {
                if (Equals(botaoOcultarExibirBandeira, value)) return;
                botaoOcultarExibirBandeira = value;
                OnPropertyChanged(nameof(BotaoOcultarExibirBandeira));
            }
        }

        public ICommand BotaoCorteManual
        {
            get => botaoCorteManual;
            set
            {
                if (Equals(botaoCorteManual, value)) return;
                botaoCorteManual = value;
                OnPropertyChanged(nameof(BotaoCorteManual));
            }
        }

        public ICommand BotaoManobra
        {
            get => botaoManobra;
            set
            {
                if (Equals(botaoManobra, value)) return;
                botaoManobra = value;
                OnPropertyChanged(nameof(BotaoManobra));
            }
        }

        public ICommand BotaoImportarLinhas
        {
            get => botaoImportarLinhas;
            set
            {
                if (Equals(botaoImportarLinhas, value)) return;
                botaoImportarLinhas = value;
                OnPropertyChanged(nameof(BotaoImportarLinhas));
            }
        }

        public ICommand BotaoImportarBordadura
        {
            get => botaoImportarBordadura;
            set
            {
                if (Equals(botaoImportarBordadura, value)) return;
                botaoImportarBordadura = value;
                OnPropertyChanged(nameof(BotaoImportarBordadura));
            }
        }

        #region Command Methodos Assincronos

        /// <summary>
        /// Asks the bus to switch the session device's position sensor to a file source, and waits
        /// for the simulator's reply. Any reply other than OK is shown to the user as an
        /// information dialog containing the enum name. No exception is thrown.
        /// </summary>
        public async Task InicializarSetupArquivoVeiculo(SessaoDoDispositivo sessaoDoDispositivo)
        {
            Requires.NotNull(sessaoDoDispositivo, nameof(sessaoDoDispositivo));

            AvisosComponenteSimulado avisoSimulador =
                await Bus.Send<AvisosComponenteSimulado>(
                        new AlterarSensorPosicaoArquivo(sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                            50, string.Empty))
                    .WithSync();

            if (avisoSimulador != AvisosComponenteSimulado.OK)
            {
                await messageDialog
                    .ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao", avisoSimulador.ToString(),
                        EventLevel.Information)
                    .WithSync();
            }
        }

        /// <summary>
        /// Same pattern as the file setup, but it asks for a FlightGear-fed position sensor.
        /// OnRunStarting calls this on every run start.
        /// </summary>
        public async Task InicializarSetupFlightGearVeiculo(SessaoDoDispositivo sessaoDoDispositivo)
        {
            Requires.NotNull(sessaoDoDispositivo, nameof(sessaoDoDispositivo));

            AvisosComponenteSimulado avisoSimulador =
                await Bus.Send<AvisosComponenteSimulado>(
                        new AlterarSensorPosicaoFligthGear(sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                            true, "127.0.0.1", true))
                    .WithSync();

            if (avisoSimulador != AvisosComponenteSimulado.OK)
            {
                await messageDialog
                    .ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao FligthGear",
                        avisoSimulador.ToString(), EventLevel.Information)
                    .WithSync();
            }
        }

        /// <summary>
        /// Reads or initializes the device application record, fixes a stored 9600 baud rate, and
        /// then configures the serial position sensor. A non-OK reply is shown as an information
        /// dialog.
        /// </summary>
        public async Task InicializarSetupPortaSerialVeiculo(SessaoDoDispositivo sessaoDoDispositivo)
        {
            Requires.NotNull(sessaoDoDispositivo, nameof(sessaoDoDispositivo));

            Result<DispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo>
                consultaDispAplicativo = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(Bus,
                    SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    SessaoDoDispositivo.Identidade.IdentidadeDispositivo
                ).WithSync();

            AvisosComponenteSimulado avisosComponenteSimulado;
            // If the record cannot be read or created, the else branch sends fixed defaults and
            // nothing is saved.
            if (consultaDispAplicativo.TryGetValue(out var dispositivoAplicativo, out _))
            {
                // Example: a stored Baudrate of 9600 becomes 115200. It is saved through Alterar
                // and then sent as 115200. A stored null is sent as 115200 but not saved. Any
                // other value, such as 57600, is sent unchanged.
                if (dispositivoAplicativo.Parametros.Baudrate is 9600)
                {
                    dispositivoAplicativo.Parametros.Baudrate = 115200;

                    await RepositorioDispositivoAplicativoVeiculo.Alterar(Bus,
                        ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                        dispositivoAplicativo).WithSync();
                }

                // A missing port, baud rate or antenna type falls back to the same defaults used
                // by the else branch.
                avisosComponenteSimulado =
                    await Bus.Send<AvisosComponenteSimulado>(
                            new AlterarSensorPosicaoPrecisoSerial(
                                sessaoDoDispositivo.Identidade.IdentidadeDispositivo, true,
                                dispositivoAplicativo.Parametros.Porta ?? "dev/ttyHSL1",
                                dispositivoAplicativo.Parametros.Baudrate ?? 115200, true,
                                dispositivoAplicativo.Parametros.TipoAntena ??
                                TipoSensorPosicao.HematitaSerialComRtk))
                        .WithSync();
            }
            else
            {
                avisosComponenteSimulado = await Bus.Send<AvisosComponenteSimulado>(
                    new AlterarSensorPosicaoPrecisoSerial(sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                        true,
                        "dev/ttyHSL1",
                        115200, true, TipoSensorPosicao.HematitaSerialComRtk)).WithSync();
            }

            if (avisosComponenteSimulado != AvisosComponenteSimulado.OK)
            {
                await MessageDialog
                    .ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao Serial",
                        avisosComponenteSimulado.ToString(), EventLevel.Information)
                    .WithSync();
            }
        }

        /// <summary>
        /// Order matters here. The base setup runs first, then the FlightGear simulator is
        /// configured, and only then is the controller started. When Controlador is null,
        /// ReiniciarControlador takes its initialize branch.
        /// </summary>
        protected override async Task OnRunStarting(SessaoDoDispositivo input)
        {
            await base.OnRunStarting(input).WithSync();
            await InicializarSetupFlightGearVeiculo(input).WithSync();
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador == null)
            {
                await ReiniciarControlador();
            }
        }

        /// <summary>
        /// Has two paths. With no controller, it initializes one and turns section cut on if the
        /// new controller reports it off. With an existing controller, it finishes it, waits for
        /// Controlador to clear, pauses one second and initializes again.
        /// </summary>
        private async Task ReiniciarControlador()
        {
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador == null)
            {
                await ModeloAplicacaoControladorVeiculoGuia.InicializarControlador();

                // The null-conditional chain skips the cut toggle when initialization left no
                // controller or no status. Only an explicit false triggers the toggle.
                if (ModeloAplicacaoControladorVeiculoGuia.Controlador?.StatusControlador?.CorteSecao == false)
                {
                    ComandoAlterarCorteSecao.Execute(null);
                }
            }
            else
            {
                await ModeloAplicacaoControladorVeiculo.FinalizarControlador();

                // If Controlador is still set after two seconds, the restart is skipped and the
                // method simply returns.
                if (await WaitForControladorBeNull())
                {
                    await Task.Delay(1000);

                    await ModeloAplicacaoControladorVeiculoGuia.InicializarControlador();
                }
            }
        }

        /// <summary>
        /// Checks Controlador repeatedly on the calling thread, with no await or sleep, so the
        /// answer is known before the Task is returned. It returns true as soon as Controlador is
        /// null, and false once more than two seconds have passed.
        /// </summary>
        private Task<bool> WaitForControladorBeNull()
        {
            var sw = new Stopwatch();
            sw.Start();
            while (ModeloAplicacaoControladorVeiculoGuia.Controlador != null)
            {
                if (sw.Elapsed > TimeSpan.FromSeconds(2)) return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }

        private Task TaskExibirOperacao()
        {
            EnumTiposDeTelas = EnumTiposDeTelas.Operacao;
            ConteudoAtual = operacaoGuia;
            return Task.CompletedTask;
        }

        private Task TaskExibirRelatorio()
        {
            EnumTiposDeTelas = EnumTiposDeTelas.Relatorio;
            ConteudoAtual = relatorioGuia;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Showing the configuration content also refreshes the GPS node data every time, not only
        /// on the first display.
        /// </summary>
        private Task TaskExibirConfiguracao()
        {
            EnumTiposDeTelas = EnumTiposDeTelas.Configuracao;
            ConteudoAtual = configuracaoGuia;
            configuracaoGuia.ExibirDadosNodoGps();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets InvalidateDrawBoolean and NavigationMode to false before true. This makes each
        /// later true assignment a change from false, even when both were already true.
        /// </summary>
        private Task TaskExibirNavegacao()
        {
            EnumTiposDeTelas = EnumTiposDeTelas.Navegacao;
            ConteudoAtual = navegacaoGuia;

            ModeloAplicacaoControladorVeiculoGuia.InvalidateDrawBoolean = false;
            ModeloAplicacaoControladorVeiculo.NavigationMode = false;
            ModeloAplicacaoControladorVeiculo.NavigationMode = true;
            ModeloAplicacaoControladorVeiculoGuia.InvalidateDrawBoolean = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The power button has no local state; it only executes the model's status command.
        /// </summary>
        private Task TaskComandoBotaoPower()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoAlterarStatus.Execute(null);
            return Task.CompletedTask;
        }


        /// <summary>
        /// The three line type commands pass a fresh object as the parameter. They keep no local
        /// state.
        /// </summary>
        private Task TaskComandoRetaAb()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoTipoDeLinhaRetaAb.Execute(new object());
            return Task.CompletedTask;
        }

        private Task TaskComandoCurvaAb()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoTipoDeLinhaCurvaAb.Execute(new object());
            return Task.CompletedTask;
        }

        private Task TaskComandoCurvaLivre()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoTipoDeLinhaCurvaLivre.Execute(new object());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Acts only when a controller exists and its section cut is off. In that case it executes
        /// the cut toggle and closes the cut menu. If cut is already on, or there is no controller,
        /// the press does nothing.
        /// </summary>
        private Task TaskComandoSinalizacaoCorteSecao()
        {
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador == null)
            {
                return Task.CompletedTask;
            }

            if (ModeloAplicacaoControladorVeiculoGuia.Controlador.StatusControlador.CorteSecao == false)
            {
                ModeloAplicacaoControladorVeiculoGuia.ComandoAlterarCorteSecao.Execute(new object());
                navegacaoGuia.MenuCorteSecao = false;
            }

            return Task.CompletedTask;
        }

        private Task TaskComandoImportarLinhas()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoImportarLinhas.Execute(new object());
            return Task.CompletedTask;
        }

        private Task TaskComandoImportarBordadura()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoImportarBordadura.Execute(new object());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Mirror of the automatic cut. With cut on, it opens the cut menu and executes the toggle.
        /// With cut off, it only closes the menu. The toggle runs only when the current state
        /// differs from what this button wants.
        /// </summary>
        private Task TaskComandoCorteManualSecao()
        {
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador == null)
            {
                return Task.CompletedTask;
            }

            if (ModeloAplicacaoControladorVeiculoGuia.Controlador.StatusControlador.CorteSecao)
            {
                navegacaoGuia.MenuCorteSecao = true;
                ModeloAplicacaoControladorVeiculoGuia.ComandoAlterarCorteSecao.Execute(new object());
            }
            else
            {
                navegacaoGuia.MenuCorteSecao = false;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Flips the navigation content's manoeuvre menu between open and closed on each press.
        /// </summary>
        private Task TaskComandoManobra()
        {
            if (!navegacaoGuia.MenuManobra)
            {
                navegacaoGuia.MenuManobra = true;
            }
            else
            {
                navegacaoGuia.MenuManobra = false;
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// The first press marks point A at once. After the PontoACriado event, each press asks for
        /// confirmation. On Sim it marks again and clears pontoBCriado. The flag is set by the
        /// event, not by this call, so two presses before the event both mark without asking.
        /// </summary>
        private async Task TaskMarcarPontoA()
        {
            if (!pontoACriado)
            {
                ModeloAplicacaoControladorVeiculoGuia.ComandoMarcarPontoA.Execute(new object());
                return;
            }

            var avisoSistemaPresenter = fabricaAvisoSistemaPresenter.Create();
            var resultadoAvisoSistemaPresenter =
                await NavigationController.PushAsync<
                        AvisoSistema.ModeloApresentacaoAvisoSistema,
                        AvisoSistema.EntradaAvisoSistema, AvisoSistema.ResultadoAvisoSistema>(
                    avisoSistemaPresenter,
                    new AvisoSistema.EntradaAvisoSistema(AvisoSistema.TipoAvisoSistema.RealtimeAsync,
                        "Nova marcação de ponto",
                        "Deseja fazer uma nova marcação de Ponto A")).WithSync();


            if (resultadoAvisoSistemaPresenter.OpcaoSelecionada == AvisoSistema.OpcoesAvisoSistema.Sim)
            {
                ModeloAplicacaoControladorVeiculoGuia.ComandoMarcarPontoA.Execute(new object());
                pontoBCriado = false;
            }
        }


        /// <summary>
        /// Works like point A but with its own flag. A confirmed re-mark of B leaves pontoACriado
        /// and pontoBCriado unchanged.
        /// </summary>
        private async Task TaskMarcarPontoB()
        {
            if (!pontoBCriado)
            {
                ModeloAplicacaoControladorVeiculoGuia.ComandoMarcarPontoB.Execute(new object());
                return;
            }

            var avisoSistemaPresenter = fabricaAvisoSistemaPresenter.Create();
            var resultadoAvisoSistemaPresenter =
                await NavigationController.PushAsync<
                        AvisoSistema.ModeloApresentacaoAvisoSistema,
                        AvisoSistema.EntradaAvisoSistema, AvisoSistema.ResultadoAvisoSistema>(
                    avisoSistemaPresenter,
                    new AvisoSistema.EntradaAvisoSistema(AvisoSistema.TipoAvisoSistema.RealtimeAsync,
                        "Nova marcação de ponto",
                        "Deseja fazer uma nova marcação de Ponto B")).WithSync();

            if (resultadoAvisoSistemaPresenter.OpcaoSelecionada == AvisoSistema.OpcoesAvisoSistema.Sim)
            {
                ModeloAplicacaoControladorVeiculoGuia.ComandoMarcarPontoB.Execute(new object());
            }
        }

        /// <summary>
        /// Clears the border flag only when a border was being created and the event reports one
        /// created. Other events leave it as is.
        /// </summary>
        private Task FuncaoEventoVeiculoBordaduraCriada(EventoVeiculoBordaduraCriada notification,
            CancellationToken cancellationtoken)
        {
            if (criandoBordadura && notification.BordaduraCriada) criandoBordadura = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// When no border is in progress, it starts one and sets the flag. Otherwise it asks
        /// whether to close the border. On Sim it finishes the border and clears the flag.
        /// Declining keeps the border open and the flag set.
        /// </summary>
        private async Task TaskCriarBordadura()
        {
            if (!criandoBordadura)
            {
                ModeloAplicacaoControladorVeiculoGuia.ComandoIniciarBordadura.Execute(new object());
                criandoBordadura = true;
                return;
            }


            var avisoSistemaPresenter = fabricaAvisoSistemaPresenter.Create();
            var resultadoAvisoSistemaPresenter =
                await NavigationController.PushAsync<
                        AvisoSistema.ModeloApresentacaoAvisoSistema,
                        AvisoSistema.EntradaAvisoSistema, AvisoSistema.ResultadoAvisoSistema>(
                    avisoSistemaPresenter,
                    new AvisoSistema.EntradaAvisoSistema(AvisoSistema.TipoAvisoSistema.RealtimeAsync, "Bordadura",
                        "Deseja realmente fechar a bordadura")).WithSync();

            if (resultadoAvisoSistemaPresenter.OpcaoSelecionada == AvisoSistema.OpcoesAvisoSistema.Sim)
            {
                ModeloAplicacaoControladorVeiculoGuia.ComandoFinalizarBordadura.Execute(new object());
                criandoBordadura = false;
            }
        }

        private Task TaskGravarCurvaLivre()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoGravarCurvaLivre.Execute(new object());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Toggles MenuBussola. Opening passes null to the open command, and closing passes false
        /// to the close command.
        /// </summary>
        private Task TaskAbrirFecharBussolaTiroReto()
        {
            if (!navegacaoGuia.MenuBussola)
            {
                navegacaoGuia.MenuBussola = true;
                ModeloAplicacaoControladorVeiculoGuia.ComandoAbrirBussolaTiroRecto.Execute(null);
            }
            else
            {
                navegacaoGuia.MenuBussola = false;
                ModeloAplicacaoControladorVeiculoGuia.ComandoFecharBussolaTiroRecto.Execute(false);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Marks a flag on the model, then runs the navigation content's show-flag command if that
        /// command is set.
        /// </summary>
        private Task TaskBotaoCriarBandeira()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoMarcarBandera.Execute(new object());
            navegacaoGuia.ComandoExibirBandeira?.Execute(new object());
            return Task.CompletedTask;
        }

        private Task TaskBotaoOcultarExibirBandeira()
        {
            navegacaoGuia.ComandoOcultarExibirBandeira?.Execute(new object());
            return Task.CompletedTask;
        }

        /// <summary>
        /// The pop-up presenter is created once and reused. PushAsync is not awaited, so this
        /// command's Task completes before the pop-up closes.
        /// </summary>
        private Task TaskExibirBuscaGerenciarLinhasAb()
        {
            if (paginaListaDeLinhasABPopUp == null) paginaListaDeLinhasABPopUp = fabricaPaginaListaDeLinhasABPopUp.Create();

            NavigationController.PushAsync<PaginaListaDeLinhasABPopUpViewModel>(paginaListaDeLinhasABPopUp);

            return Task.CompletedTask;
        }

        private Task TaskPilotoAutomatico()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Switches to the UI context, opens the border realign menu, disposes any earlier timer
        /// and starts a new one. The new timer calls TimerBordadura_Callback once after 3000 ms,
        /// because Timeout.Infinite means no repeat. A second press within those 3 s restarts the
        /// countdown.
        /// </summary>
        private Task TaskRealinharBordadura()
        {
            ContextSwitcher.SwitchTo(SynchronizationContext);
            navegacaoGuia.MenuRealinhamentoBordadura = true;
            timerRealinharBordadura?.Dispose();
            timerRealinharBordadura = new Timer(navegacaoGuia.TimerBordadura_Callback, null,
                TempoMenuRealinhamentoMs, Timeout.Infinite);
            return Task.CompletedTask;
        }

        private Task TaskMostrarOcultarMargemBordadura()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoMostrarEsconderBuffer.Execute(null);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The shown/hidden state is kept here, not read from the model. Both the flag and the
        /// command argument alternate on each press.
        /// </summary>
        private Task TaskMostrarOcultarBordadura()
        {
            if (!exibirOcultarBordadura)
            {
                exibirOcultarBordadura = true;
                ModeloAplicacaoControladorVeiculoGuia.ComandoMostrarEsconderBordadura.Execute(null);
            }
            else
            {
                exibirOcultarBordadura = false;
                ModeloAplicacaoControladorVeiculoGuia.ComandoMostrarEsconderBordadura.Execute(false);
            }


            return Task.CompletedTask;
        }

        /// <summary>
        /// Same pattern as the border realign, but the timer lives in navegacaoGuia.TimerRealinhar
        /// and fires Timer_Callback after 3000 ms.
        /// </summary>
        private Task TaskRealinhar()
        {
            ContextSwitcher.SwitchTo(SynchronizationContext);
            navegacaoGuia.MenuRealinhamento = true;
            navegacaoGuia.TimerRealinhar?.Dispose();
            navegacaoGuia.TimerRealinhar = new Timer(navegacaoGuia.Timer_Callback, null,
                TempoMenuRealinhamentoMs, Timeout.Infinite);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Exits only after a Yes to the question. ComandoFinalizar runs first, then
        /// Environment.Exit(0) ends the process.
        /// </summary>
        private async Task TaskSairAplicacao()
        {
            var messageDialogResult = await messageDialog
                .ShowQuestionAsync("Deseja sair da aplicação?").WithSync();


            if (messageDialogResult == MessageDialogResult.Yes)
            {
                ComandoFinalizar.Execute(null);
                Environment.Exit(0);
                await Finish(Void.Value).WithSync();
            }
        }

        /// <summary>
        /// Once a controller is initialized, it loads a work item if none is selected yet. An
        /// existing selection is kept.
        /// </summary>
        private Task EventoDispositivoControladorInicializado(ControladorInicializado notification,
            CancellationToken cancellationtoken)
        {
            if (ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado == null)
            {
                ModeloAplicacaoControladorVeiculo.ComandoCarregarTrabalho.Execute(null);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Finishes the controller before running the work management lifecycle. If the lifecycle
        /// returns the NomeUsuario option, it disposes the login lifecycle.
        /// </summary>
        private async void TaskExibirTrabalho()
        {
            await ModeloAplicacaoControladorVeiculo.FinalizarControlador();

            var resultadoCicloDeVidaGerenciamentoTrabalho = await lifecycleGerenciamentoTrabalho.RunAsync(Void.Value).WithSync();

            if (resultadoCicloDeVidaGerenciamentoTrabalho.OpcaoSelecionada ==
                OpcoesCicloDeVidaGerenciamentoTrabalho.NomeUsuario)
            {
                lifecycleLogin.Dispose();
            }
        }

        /// <summary>
        /// Only ever sets the flag true; TaskMarcarPontoA reads it to decide whether to ask first.
        /// </summary>
        private void EventPontoACriado(object sender, EventArgs e)
        {
            pontoACriado = true;
        }

        /// <summary>
        /// Sets the flag that makes the next point B press ask for confirmation.
        /// </summary>
        private void EventPontoBCriado(object sender, EventArgs e)
        {
            pontoBCriado = true;
        }

        /// <summary>
        /// A GPS alarm opens the GPS alarm pop-up while this screen runs, created on the first one
        /// and reused; while it is open, further alarms do not open it again.
        /// </summary>
        private void EventoApontamentoAlarmeGps(ApontamentoAlarme apontamentoAlarme)
        {
            // The alarm identity value is cast to ApontamentoAlarmeVeiculoString. Only the three
            // GPS-related values continue past this check.
            var alarme = (ApontamentoAlarmeVeiculoString)apontamentoAlarme.Identidade.IdentidadeAlarme.Valor;
            if (alarme is not (ApontamentoAlarmeVeiculoString.TipoDeSinalGps or ApontamentoAlarmeVeiculoString.PerdaDeSinalGps
                or ApontamentoAlarmeVeiculoString.QuantidadeBaixasDeSatélite))
                return;

            // Alarms arriving while this selector is not on the navigation stack are ignored.
            if (!NavigationController.Paginas.Contains(this))
                return;

            alarmeGpsPopUp ??= fabricaAlarmeGpsPopUp.Create();
            if (NavigationController.Paginas.Contains(alarmeGpsPopUp.ModeloApresentacao))
                return;

            // The push is not awaited, because this handler returns void.
            NavigationController.PushAsync(alarmeGpsPopUp);
        }

        /// <summary>
        /// Any device session change restarts the controller. An existing controller is finished
        /// and recreated, and a missing one is initialized.
        /// </summary>
        private async Task FuncaoEventoSessaoDoDispositivoAlterada(SessaoDoDispositivoAlterada notification,
            CancellationToken cancellationtoken)
        {
            await ReiniciarControlador();
        }

        #endregion
    }
}
