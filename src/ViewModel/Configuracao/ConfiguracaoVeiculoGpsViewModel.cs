/*
 * Lets the user pick the position sensor type, serial port name and baud rate, and applies them to
 * the guide vehicle controller. On each run start it fills the port list once, posting the fill to
 * the synchronization context with a fixed fallback list when no port is found. It also loads or
 * initializes the stored device-application parameters, turning stored nulls into defaults.
 * Confirm sends a request with the old stored values, saves the new ones, finalizes the controller
 * and waits up to two seconds for it to clear. It then sends a request with the new values and
 * starts the controller again, or exits the process if the wait times out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Configuracao;

public class ConfiguracaoVeiculoGpsViewModel : ModeloApresentacaoBase<Void, Void>
{
    #region Private Fields

    private readonly SynchronizedCommand comandoBtnConfirmar;
    private readonly SynchronizedCommand comandoBtnVoltar;

    private readonly SerialPortFactory serialPortFactory;
    private readonly SynchronizationContext synchronizationContext;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TipoSensorPosicao tipoAntenaSelecionado;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObservableCollection<string> portasSeriaisDetectadas = new();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string parametroNomeDaPortaSerial;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint baundrateSelecionado;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo;

    #endregion

    #region Public Constructors

    public ConfiguracaoVeiculoGpsViewModel(
        SerialPortFactory serialPortFactory,
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculo) : base(
            bus,
            messageDialog,
            navigationController)
    {
        // Both commands run the private task methods below and are released in Dispose.
        comandoBtnConfirmar = new SynchronizedCommand(TaskBtnConfirmar, SynchronizationBehavior.Ignore, true);
        comandoBtnVoltar = new SynchronizedCommand(TaskBtnVoltar, SynchronizationBehavior.Ignore, true);

        this.serialPortFactory = serialPortFactory;
        this.synchronizationContext = synchronizationContext;

        ModeloAplicacaoControladorVeiculo = modeloAplicacaoControladorVeiculo;

        // Sensor types offered for selection; TipoAntenaSelecionado can still hold a stored type
        // that is not in this list.
        ListaTipoSimulacao = new List<TipoSensorPosicao>
        {
            TipoSensorPosicao.Gps_GpggaSerial,
            TipoSensorPosicao.Gps_GprmcSerial,
            TipoSensorPosicao.Gps_VtgSerial,
            TipoSensorPosicao.Inclinometro_27_832_Serial,
            TipoSensorPosicao.Gnss_GpggaSerial,
            TipoSensorPosicao.Gnss_GphdtSerial,
            TipoSensorPosicao.Inclinometro_Izer_TipoACmdOrQuerySerial,
            TipoSensorPosicao.Inclinometro_HyperGuidance_Serial,
            TipoSensorPosicao.Inclinometro_Answer_Serial_GP3X191224GUIDEVERSION_TANGOTRONZuh,
            TipoSensorPosicao.Inclinometro_Answer_Serial_GP3X191224GUIDEVERSION_TANGOTRONZuhSem_BOM,
            TipoSensorPosicao.Inclinometro_Answer_Serial_GP3X191224GUIDEVERSION_TANGOTRONZuhSem_Separador
        };

        // Offered baud rates; a stored value outside the list is still assigned as it is.
        ListaBaudratePadrao = new List<uint> { 9600, 14400, 19200, 38400, 57600, 115200, 230400 };
    }

    #endregion

    #region Public Properties

    public Type TipoSimulacaoType => typeof(TipoSensorPosicao);

    public IReadOnlyCollection<TipoSensorPosicao> ListaTipoSimulacao { get; }
    public TipoSensorPosicao TipoAntenaSelecionado
    {
        get => tipoAntenaSelecionado;
        set
        {
            // This setter and the ones below raise PropertyChanged only when the value actually
            // changes.
            if (tipoAntenaSelecionado == value)
                return;
            tipoAntenaSelecionado = value;
            OnPropertyChanged();
        }
    }

    public string ParametroNomeDaPortaSerial
    {
        get => parametroNomeDaPortaSerial;
        set
        {
            // Ordinal comparison, so "com1" and "COM1" count as different and raise a change.
            if (string.Equals(parametroNomeDaPortaSerial, value, StringComparison.Ordinal))
                return;
            parametroNomeDaPortaSerial = value;
            OnPropertyChanged();
        }
    }

    public uint BaundrateSelecionado
    {
        get => baundrateSelecionado;
        set
        {
            if (baundrateSelecionado == value)
                return;
            baundrateSelecionado = value;
            OnPropertyChanged();
        }
    }

    public IReadOnlyCollection<uint> ListaBaudratePadrao { get; }

    public ObservableCollection<string> PortasSeriaisDetectadas
    {
        get => portasSeriaisDetectadas;
        private set
        {
            // Equals on ObservableCollection is reference equality, so assigning a new instance
            // with the same items still raises the change.
            if (Equals(PortasSeriaisDetectadas, value))
                return;
            portasSeriaisDetectadas = value;
            OnPropertyChanged();
        }
    }

    public ICommand BtnConfirmar { get => comandoBtnConfirmar; }
    public ICommand BtnVoltar { get => comandoBtnVoltar; }
    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculo { get; }

    /// <summary>
    /// Stays null until InicializarDadosConfiguracaoGps gets a value; OnRunStarting uses it to
    /// decide whether to load, and TaskAlterarSensorPreciso returns early while it is null.
    /// </summary>
    private DispositivoAplicativo<ParametrosAplicativoVeiculo> DispositivoAplicativo
    {
        get => dispositivoAplicativo;
        set
        {
            if (DispositivoAplicativo == value)
                return;
            dispositivoAplicativo = value;
            OnPropertyChanged();
        }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Declared with new, so it runs only when the call is made through this type; a call typed as
    /// the base class goes straight to the base Dispose and skips the commands.
    /// </summary>
    public new void Dispose()
    {
        comandoBtnConfirmar.Dispose();
        comandoBtnVoltar.Dispose();

        base.Dispose();
    }

    #endregion
    #region Protected Methods

    protected override async Task OnRunStarting(Void input)
    {
        // Scans only while the list is empty, so later runs keep the earlier names, including the
        // fallback ones.
        if (PortasSeriaisDetectadas.Count == 0)
            BuscarPortasSeriais();

        // If ObterOuInicializar yields no value the field stays null, and the next run tries
        // again.
        if (DispositivoAplicativo == null)
            await InicializarDadosConfiguracaoGps().NoSync();
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }
    #endregion
    #region Private Methods

    private async Task TaskBtnConfirmar()
    {
        // The settings are applied before the pop, so the screen stays open until the controller
        // restart or the exit path ends.
        await TaskAlterarSensorPreciso().WithSync();

        await NavigationController.PopAsync(this).WithSync();
    }

    private async Task TaskBtnVoltar()
    {
        await NavigationController.PopAsync(this).WithSync();
    }

    /// <summary>
    /// Names are read on the calling thread and the fill is posted to the synchronization context,
    /// so the observable collection and its notifications are changed on that context's thread.
    /// </summary>
    private void BuscarPortasSeriais()
    {
        List<string> portaNome = new ();

        portaNome.AddRange(serialPortFactory.GetPortNames());

        synchronizationContext.Post(PreencherPortasSeriaisDetectadas, portaNome);
    }

    /// <summary>
    /// async void because it is used as a SendOrPostCallback; the caller cannot await it, and the
    /// fallback names are added only after the dialog returns.
    /// </summary>
    private async void PreencherPortasSeriaisDetectadas(object nomesDasPortas)
    {
        PortasSeriaisDetectadas.Clear();

        var listaDeNomePortasSeriais = (List<string>)nomesDasPortas;

        foreach (var nomeDaPorta in listaDeNomePortasSeriais)
        {
            PortasSeriaisDetectadas.Add(nomeDaPorta);
        }

        if (PortasSeriaisDetectadas.Count == 0)
        {
            await MessageDialog.ShowAsync("Nenhum porta encontrada, exibindo as portas seriais padrao").WithSync();

            PortasSeriaisDetectadas.Add("/dev/cu.usbserial-14410");
            PortasSeriaisDetectadas.Add("COM1");
            PortasSeriaisDetectadas.Add("COM2");
            PortasSeriaisDetectadas.Add("dev/ttyHSL0");
            PortasSeriaisDetectadas.Add("dev/ttyHSL1");
        }
    }

    private async Task InicializarDadosConfiguracaoGps()
    {
        var consultaDispAplicativo = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(
            Bus,
            ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
            ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo).WithSync();

        // When TryGetValue fails the screen values keep their previous state and the returned
        // avisos are not shown.
        if (consultaDispAplicativo.TryGetValue(out DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo,
                out AvisosDispositivoAplicativo avisos))
        {
            DispositivoAplicativo = dispositivoAplicativo;

            // Stored nulls become defaults; for example, a null Baudrate makes
            // BaundrateSelecionado 115200, which is in ListaBaudratePadrao.
            ParametroNomeDaPortaSerial = dispositivoAplicativo.Parametros.Porta ?? "/dev/cu.usbserial-1410";
            TipoAntenaSelecionado =
                dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.Inclinometro_27_832_Serial;
            BaundrateSelecionado = dispositivoAplicativo.Parametros.Baudrate ?? 115200;
        }
    }

    private async Task TaskAlterarSensorPreciso()
    {
        // Without a running controller or loaded parameters, confirming only pops the screen.
        if(ModeloAplicacaoControladorVeiculo.Controlador == null || DispositivoAplicativo == null)
            return;
        
        // The first send passes false and uses the values saved before this edit, so it targets
        // the port that is currently open. A baud rate or sensor type still null in storage falls
        // back to the value the screen shows.
        var avisoSimulador = await Bus
            .Send(new AlterarSensorPosicaoPrecisoSerial(
                ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                false,
                DispositivoAplicativo.Parametros.Porta,
                DispositivoAplicativo.Parametros.Baudrate ?? BaundrateSelecionado,
                true,
                DispositivoAplicativo.Parametros.TipoAntena ?? TipoAntenaSelecionado)).WithSync();

        // A failed request only shows the warning; saving and the controller restart below still
        // run.
        if (avisoSimulador != AvisosComponenteSimulado.SucessoPedidoComandoAlterar)
            await MessageDialog.ShowAsync(avisoSimulador.ToString(), "Erro ao Finalizar a porta Serial").WithSync();

        // The stored object is changed in place before Alterar persists it, so from here on
        // DispositivoAplicativo holds the new values.
        DispositivoAplicativo.Parametros.Porta = ParametroNomeDaPortaSerial;
        DispositivoAplicativo.Parametros.Baudrate = BaundrateSelecionado;
        DispositivoAplicativo.Parametros.TipoAntena = TipoAntenaSelecionado;

        await RepositorioDispositivoAplicativoVeiculo.Alterar(Bus,
                ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                DispositivoAplicativo)
            .WithSync();

        await ModeloAplicacaoControladorVeiculo.FinalizarControlador();
        // True once Controlador becomes null within two seconds of the finalize call.
        if (await WaitForControladorBeNull())
        {
            // Fixed 500 ms pauses separate controller shutdown, the request with the new values
            // (true as the second argument), and the controller start.
            await Task.Delay(500);
        
            var avisoSimuladorIni = await Bus
                .Send(new AlterarSensorPosicaoPrecisoSerial(
                    ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    true,
                    ParametroNomeDaPortaSerial,
                    BaundrateSelecionado,
                    true,
                    TipoAntenaSelecionado)).WithSync();
        
            if (avisoSimuladorIni != AvisosComponenteSimulado.SucessoPedidoComandoAlterar)
                await MessageDialog.ShowAsync(avisoSimuladorIni.ToString(), "Erro ao Inicializar a porta Serial")
                    .WithSync();
        
            await Task.Delay(500).WithSync();
            
            await ModeloAplicacaoControladorVeiculo.InicializarControlador();
        }
        else
        {
            // Timeout path: the new values are already stored by Alterar, and Environment.Exit(0)
            // ends the process after ComandoFinalizar runs.
            await MessageDialog.ShowAsync("O aplicativo vai ser fechado para salvar nova configuração", "Fechando Aplicativo").WithSync();

            ModeloAplicacaoControladorVeiculo.ComandoFinalizar.Execute(null!);
            
            Environment.Exit(0);
            
            await Finish(Void.Value).WithSync();
        }
    }

    /// <summary>
    /// Polls Controlador in a tight loop on the calling thread with no await, so it blocks for up
    /// to two seconds; for example, if Controlador clears after 0.3 s it returns true, and if it is
    /// still set after 2 s it returns false.
    /// </summary>
    private Task<bool> WaitForControladorBeNull()
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        while (ModeloAplicacaoControladorVeiculo.Controlador != null)
        {

            if (stopwatch.Elapsed > TimeSpan.FromSeconds(2))
            {
                return Task.FromResult(false);
            }
        }
        
        return Task.FromResult(true);
    }
    #endregion
}
