/*
 * Shows live GPS information for the guide vehicle: the current speed, and a track of positions
 * drawn from the selected working device. The constructor subscribes to the guide-vehicle
 * controller model so that every "Sensores" change refreshes VelocidadeVisivel. PopulateTargetData
 * must be called once a device is selected; it hooks that device's PropertyChanged, raises
 * getPositionData, and resets the buffer and the drawn list. The back command undoes that hook,
 * lowers the flag and pops the page. The subscription to the controller model lasts for the life
 * of this instance.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Mathematics.Model.Measurement;
using Solribex.Dependencia;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
[Dependencia(DependenciaAtributo.Instancia.InstanciaPorDependencia)]
public partial class InformacaoDoGpsViewModel: ModeloApresentacaoBase<Void, Void>
{
    #region Campos

    private readonly SynchronizedCommand comandoVoltar;
    private ObservableCollection<Position2D> positionsToDrawList = new ObservableCollection<Position2D>();
    /// <summary>
    /// Holds at most 50 recent positions; it is emptied every time PopulateTargetData starts a new
    /// capture.
    /// </summary>
    private CircularBuffer<Position2D> bufferPosicoes = new CircularBuffer<Position2D>(50);
    /// <summary>
    /// Raised by PopulateTargetData and lowered by TaskBtnVoltar, so it marks whether position
    /// capture for the selected device is active.
    /// </summary>
    private bool getPositionData;
    private int contadorCentrar;
    private bool updateCenter;
    private SeletorVeiculoGuia seletorVeiculoGuia;
    private float velocidadeVisivel;
    #endregion

    #region construtor

    public InformacaoDoGpsViewModel(
        Bus bus,
        MessageDialog messageDialog,
        NavigationController navigationController,
        SeletorVeiculoGuia seletorVeiculoGuia,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia) : base(
        bus,
        messageDialog,
        navigationController
    )
    {
        SeletorVeiculoGuia = seletorVeiculoGuia;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        // From here on, every "Sensores" change on the model reaches VelocidadeVisivel; the
        // handler ignores all other property names.
        ModeloAplicacaoControladorVeiculoGuia.PropertyChanged += EventoVelocidadeInformacaoGpsOnPropertyChanged;

        comandoVoltar = new SynchronizedCommand(TaskBtnVoltar);
    }
    #endregion

    #region propriedades
    public ObservableCollection<Position2D> PositionsToDrawList
    {
        get => positionsToDrawList;
        private set
        {
            // Equals on references, so assigning the same collection instance raises no
            // notification while a new empty collection does.
            if (Equals(PositionsToDrawList, value)) return;
            positionsToDrawList = value;
            OnPropertyChanged(nameof(PositionsToDrawList));
        }
    }

    public bool UpdateCenter
    {
        get => updateCenter;
        private set
        {
            if (updateCenter == value) return;
            updateCenter = value;
            OnPropertyChanged(nameof(UpdateCenter));
        }
    }

    public ICommand BtnVoltar => comandoVoltar;

    public SeletorVeiculoGuia SeletorVeiculoGuia
    {
        get => seletorVeiculoGuia;
        set
        {
            if (Equals(seletorVeiculoGuia, value)) return;
            seletorVeiculoGuia = value;
            OnPropertyChanged(nameof(SeletorVeiculoGuia));
        }
    }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    public float VelocidadeVisivel
    {
        get => velocidadeVisivel;
        set
        {
            if (velocidadeVisivel == value) return;
            velocidadeVisivel = value;
            OnPropertyChanged(nameof(VelocidadeVisivel));
        }
    }
    #endregion

    #region metodos publicos

    /// <summary>
    /// Does nothing when no device is selected, so capture stays off until a selection exists.
    /// </summary>
    public void PopulateTargetData()
    {
        if (SeletorVeiculoGuia.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado != null)
        {
            bufferPosicoes.Clear();
            // Removing the handler before adding it keeps repeated calls from attaching it twice
            // to the same device.
            SeletorVeiculoGuia.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado.PropertyChanged -=
                OnStatusVehicleSelectedChanged;
            SeletorVeiculoGuia.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado.PropertyChanged +=
                OnStatusVehicleSelectedChanged;

            getPositionData = true;

            bufferPosicoes.Clear();
            // A new collection instance is assigned rather than the old one cleared, so bound
            // views receive a PropertyChanged for PositionsToDrawList.
            PositionsToDrawList = new ObservableCollection<Position2D>();
        }
    }
    #endregion
    
    #region metodos sobrescritos

    protected override Task OnRunFinishing() => Task.CompletedTask;

    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
    #endregion

    #region Metodos privados

    private void EventoVelocidadeInformacaoGpsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Returns early when the model has no controller yet or the change is not about sensors.
        if (ModeloAplicacaoControladorVeiculoGuia.Controlador == null || e.PropertyName != "Sensores")
            return;
        if (sender is ModeloAplicacaoControladorVeiculoGuia controller)
        {
            // A null speed makes the lifted comparison false, so it shows 0; speeds under 1 are
            // also shown as 0, e.g. 0.6 gives 0 while 3.2 gives 3.2.
            var velocidade = controller.Sensores.Velocidade?.Value >= 1f ? controller.Sensores.Velocidade.Value.Value : 0.0f;
            VelocidadeVisivel = velocidade;
        }
    }
    
    private async Task TaskBtnVoltar()
    {
        // Detaches from the selected device, the object PopulateTargetData subscribed to.
        if (SeletorVeiculoGuia.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado != null)
            SeletorVeiculoGuia.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado.PropertyChanged -=
                OnStatusVehicleSelectedChanged;
        // Lowered before popping so no further positions are treated as captured once the page is
        // leaving.
        getPositionData = false;
        await NavigationController.PopAsync<Void>(this, Void.Value);
    }
    #endregion

}
