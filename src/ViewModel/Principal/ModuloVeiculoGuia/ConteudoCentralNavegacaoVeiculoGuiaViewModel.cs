/*
 * Holds the state for the guide vehicle's central navigation screen. The constructor takes the
 * alarm and telemetry collections (full and summarized) from the vehicle configuration's device
 * monitor and exposes those same collection instances. It gives a fixed legend to each continuous
 * telemetry collection added after construction. It hooks four handlers to the application model's
 * PropertyChanged event: three turn a Sensores change into speed, compass rotation, worked area
 * and yield, and one copies TiroRetoAngle into the compass label. The compass commands hide the
 * compass menu and forward the user's choice to the model's close command, and the menu and
 * indicator flags notify only when their value changes.
 */
using Solribex.Aplicacao.Login.Apresentacao.AvisoSistema;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Solribex.Presentation.View.Components.Seletor;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme;
using Solribex.Mathematics.Model.GeoMapping;
using System.Collections.ObjectModel;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinua;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontual;
using System;
using System.Collections.Specialized;
using System.Threading;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinuaResumida;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitente;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontualResumida;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia
{
    /// <summary>
    /// Binds to views through INotifyPropertyChanged, so each setter below raises PropertyChanged
    /// only after the stored value really changes.
    /// </summary>
    public class ConteudoCentralNavegacaoVeiculoGuiaViewModel : IModeloApresentacaoConteudoPrincipal, INotifyPropertyChanged
    {
        /// <summary>
        /// A single legend instance is shared by every summarized continuous telemetry collection
        /// added later, so changing this object affects all of them at once.
        /// </summary>
        private LegendWithPaint legendaTelemetriaContinuaResumida =
            new LegendaFixa(new Color(80, 120, 151, 32), new Paint(0, new Color(80, 120, 151, 32), true));
        
        /// <summary>
        /// Same legend colour as the summarized legend, but the paint's first colour component is 0
        /// rather than 80, so full and summarized continuous telemetry are drawn differently.
        /// </summary>
        private LegendWithPaint legendaTelemetriaContinua =
            new LegendaFixa(new Color(80, 120, 151, 32), new Paint(0, new Color(0, 120, 151, 32), true));

        private readonly Factory<AvisoSistemaPresenter> fabricaAvisoSistemaPresenter;

        public ConteudoCentralNavegacaoVeiculoGuiaViewModel(
            ConfiguracaoVeiculo configuracaoVeiculo,
            ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, 
            NavigationController navigationController, 
            Factory<AvisoSistemaPresenter> fabricaAvisoSistemaPresenter)
        {
            ConfiguracaoVeiculo = configuracaoVeiculo;
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
            NavigationController = navigationController;
            this.fabricaAvisoSistemaPresenter = fabricaAvisoSistemaPresenter;
            
            // ObservableCollection is a reference type, so these properties point at the monitor's
            // own collections, and items the monitor adds show up here without copying.
            ColecaoDeColecaoApontamentoAlarme = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarme;
            ColecaoDeColecaoTelemetriaPontual = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoTelemetriaPontual;
            ColecaoDeColecaoTelemetriaIntermitente = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoTelemetriaIntermitente;
            ColecaoDeColecaoTelemetriaContinua = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoTelemetriaContinua;
            
            ColecaoDeColecaoApontamentoAlarmeResumido = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarmeResumido;
            ColecaoDeColecaoTelemetriaPontualResumida = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoTelemetriaPontualResumida;
            ColecaoDeColecaoTelemetriaIntermitenteResumida = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoTelemetriaIntermitenteResumida;
            ColecaoDeColecaoTelemetriaContinuaResumida = ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoTelemetriaContinuaResumida;

            // Only the two continuous telemetry collections are watched, because they are the only
            // ones that get a legend from this class; collections added before this line are not
            // visited.
            ColecaoDeColecaoTelemetriaContinuaResumida.CollectionChanged += ColecaoDeColecaoTelemetriaContinuaResumidaOnCollectionChanged;
            ColecaoDeColecaoTelemetriaContinua.CollectionChanged += ColecaoDeColecaoTelemetriaContinuaOnCollectionChanged;

            // All four handlers listen to the same event and each filters on PropertyName itself,
            // so one Sensores change runs the speed/heading, yield and area handlers in turn.
            ModeloAplicacaoControladorVeiculoGuia.PropertyChanged += ModeloAplicacaoControladorVeiculoGuiaPropertyChanged;
            ModeloAplicacaoControladorVeiculoGuia.PropertyChanged += ModeloAplicacaoControladorVeiculoGuiaAnguloPropertyChanged;
            ModeloAplicacaoControladorVeiculoGuia.PropertyChanged += ModeloAplicacaoControladorVeiculoGuiaRendimentoPropertyChanged;
            ModeloAplicacaoControladorVeiculoGuia.PropertyChanged += ModeloAplicacaoControladorVeiculoGuiaAreaTrabalhadaPropertyChanged;

            // Both compass commands are built once here, each wrapping one of the two private
            // compass functions further down.
            ComandoCancelarBussola = new SynchronizedCommand(FuncaoCancelarBussola, SynchronizationBehavior.Ignore, true);
            ComandoConfirmarBussola = new SynchronizedCommand(FuncaoConfirmarBussola, SynchronizationBehavior.Ignore, true);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// The setter is private, so the constructor is the only place in this class that assigns
        /// the navigation controller.
        /// </summary>
        public NavigationController NavigationController {
            get => field;
            private set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Has a public setter so outside code can store a timer here; the callbacks below match
        /// the System.Threading.TimerCallback signature.
        /// </summary>
        public Timer TimerRealinhar {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        public ObservableCollection<ColecaoApontamentoAlarme> ColecaoDeColecaoApontamentoAlarme { get; }
        
        public ObservableCollection<ColecaoTelemetriaPontual> ColecaoDeColecaoTelemetriaPontual { get; }
        
        public ObservableCollection<ColecaoTelemetriaIntermitente> ColecaoDeColecaoTelemetriaIntermitente { get; }
       
        public ObservableCollection<ColecaoTelemetriaContinua> ColecaoDeColecaoTelemetriaContinua { get; }
        
        public ObservableCollection<ColecaoApontamentoAlarmeResumido> ColecaoDeColecaoApontamentoAlarmeResumido { get; }
        
        public ObservableCollection<ColecaoTelemetriaPontualResumida> ColecaoDeColecaoTelemetriaPontualResumida { get; }
            
        public ObservableCollection<ColecaoTelemetriaIntermitenteResumida> ColecaoDeColecaoTelemetriaIntermitenteResumida { get; }
        
        public ObservableCollection<ColecaoTelemetriaContinuaResumida> ColecaoDeColecaoTelemetriaContinuaResumida { get; }
        /// <summary>
        /// Set in the constructor before the collections are read from its MonitorDispositivos, so
        /// that order must stay.
        /// </summary>
        public ConfiguracaoVeiculo ConfiguracaoVeiculo {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The handlers read this property for the Controlador null check, not the event sender, so
        /// replacing it here does not move the subscriptions made in the constructor.
        /// </summary>
        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }

        public bool VisualizarAlarmeGps {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts true while MenuVistaFecha starts false, so the view opens with the open variant
        /// of the view menu showing.
        /// </summary>
        public bool MenuVistaAbre {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        } = true;

        public bool MenuVistaFecha {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        public bool MenuRealinhamento {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        public bool MenuCorteSecao {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        public bool MenuManobra {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The three indicators (speed, yield, worked area) start visible; a false value only hides
        /// them and does not stop the handlers from updating their values.
        /// </summary>
        public bool IndicadorVelocimetro {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        } = true;

        public bool IndicadorRendimento {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        } = true;

        public bool IndicadorAreaTrabalhada {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        } = true;

        public bool MenuRealinhamentoBordadura {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        public bool MenuBussola {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Written as the negated heading, for example heading 90 gives rotation -90; it keeps its
        /// last value when the heading is null.
        /// </summary>
        public double RotacaoBussola {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        public ShapeMap ShapeMapKdTree {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Readings below 1 and missing readings both show as 0, so 0.6 displays 0 while 3.2
        /// displays 3.2.
        /// </summary>
        public float VelocidadeVisivel {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        public float AnguloBussola {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Copied from the model's TiroRetoAngle by the angle handler; AnguloBussola above is not
        /// written anywhere in this class.
        /// </summary>
        public float AnguloBussolaLabel {
            get => field;
            set {
                if (field == value) return;
                field = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Compared ordinally, so a new notification fires only when the formatted text differs;
        /// the text comes from Rendimento.ToString(), whose format is set by that type.
        /// </summary>
        public string RendimentoVeiculoGuia {
            get => field;
            set {
                if (string.Equals(field, value, StringComparison.Ordinal)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        public string AreaTrabalhadaVeiculoGuia {
            get => field;
            set {
                if (string.Equals(field, value, StringComparison.Ordinal)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        public SynchronizedCommand ComandoCancelarBussola {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        public SynchronizedCommand ComandoConfirmarBussola {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Not assigned in the constructor; the notifying setter lets a binding see the command
        /// once a caller assigns it.
        /// </summary>
        public SynchronizedCommand ComandoOcultarExibirBandeira {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        public SynchronizedCommand ComandoExibirBandeira {
            get => field;
            set {
                if (Equals(field, value)) return;
                field = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// When used as a System.Threading.Timer callback it runs on a thread-pool thread, so
        /// PropertyChanged for MenuRealinhamento is raised on that thread.
        /// </summary>
        public void Timer_Callback(object? state)
        {
            MenuRealinhamento = false;
        }
        
        /// <summary>
        /// Same pattern as Timer_Callback but hides the border realignment menu; the state argument
        /// is ignored.
        /// </summary>
        public void TimerBordadura_Callback(object? state)
        {
            MenuRealinhamentoBordadura = false;
        }
        
        /// <summary>
        /// Updates the speed and compass rotation from a new Sensores value; the name filter keeps
        /// the handler from running on the model's other property changes.
        /// </summary>
        private void ModeloAplicacaoControladorVeiculoGuiaPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Checked before the property name, so nothing is updated at all while the model has
            // no controller.
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador is null)
                return;
            
            if (e.PropertyName != nameof(ModeloAplicacaoControladorVeiculoGuia.Sensores))
                return;

            if (sender is not ModeloAplicacaoControladorVeiculoGuia modeloAplicacao)
                return;
            
            // A null Velocidade makes the lifted comparison false, so the forced unwrap after ?
            // only runs when a reading exists and is at least 1.
            VelocidadeVisivel = modeloAplicacao.Sensores.Velocidade?.Value >= 1 ? modeloAplicacao.Sensores.Velocidade!.Value.Value : 0;

            // Without a heading the rotation is left as it was rather than reset to 0.
            if(modeloAplicacao.Sensores.Heading != null) RotacaoBussola = -modeloAplicacao.Sensores.Heading.Value.Value;
        }

        /// <summary>
        /// Gives each newly added continuous telemetry collection the full continuous legend so it
        /// draws with that paint.
        /// </summary>
        private void ColecaoDeColecaoTelemetriaContinuaOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Add always leaves at least one item, so this guard only ends early for other actions
            // that empty the collection, such as a clear.
            if (((ObservableCollection<ColecaoTelemetriaContinua>)sender).Count == 0)
                return;

            // Only Add is handled; Remove, Replace, Move and Reset fall through and change no
            // legend.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // NewItems can hold several collections for one Add event, and each of them
                    // gets the same shared legend.
                    foreach (ColecaoTelemetriaContinua colecao in e.NewItems)
                    {
                        colecao.Legenda = legendaTelemetriaContinua;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Mirrors the full continuous handler but uses the summarized legend, which keeps the two
        /// kinds of collection drawn differently.
        /// </summary>
        private void ColecaoDeColecaoTelemetriaContinuaResumidaOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (((ObservableCollection<ColecaoTelemetriaContinuaResumida>)sender).Count == 0)
                return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    foreach (ColecaoTelemetriaContinuaResumida colecao in e.NewItems)
                    {
                        colecao.Legenda = legendaTelemetriaContinuaResumida;
                    }

                    break;
                }
            }
        }
        
        /// <summary>
        /// Reacts only to TiroRetoAngle, not Sensores, and feeds the compass label shown while the
        /// compass menu is open.
        /// </summary>
        private void ModeloAplicacaoControladorVeiculoGuiaAnguloPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador is null)
                return;
            
            if (e.PropertyName != nameof(ModeloAplicacaoControladorVeiculoGuia.TiroRetoAngle))
                return;

            if (sender is not ModeloAplicacaoControladorVeiculoGuia modeloAplicacao)
                return;
            
            AnguloBussolaLabel = modeloAplicacao.TiroRetoAngle;
        }
        
        /// <summary>
        /// Turns the worked area from each Sensores update into display text; equal text raises no
        /// new notification.
        /// </summary>
        private void ModeloAplicacaoControladorVeiculoGuiaAreaTrabalhadaPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador is null)
                return;
            
            if (e.PropertyName != nameof(ModeloAplicacaoControladorVeiculoGuia.Sensores))
                return;

            if (sender is not ModeloAplicacaoControladorVeiculoGuia modeloAplicacao)
                return;

            // AreaTrabalhada is read without a null check, unlike Velocidade and Heading in the
            // speed handler.
            AreaTrabalhadaVeiculoGuia = modeloAplicacao.Sensores.AreaTrabalhada.ToString();
        }
        
        /// <summary>
        /// Same filter chain as the area handler: controller present, Sensores changed, sender of
        /// the expected type, then the yield is formatted as text.
        /// </summary>
        private void ModeloAplicacaoControladorVeiculoGuiaRendimentoPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (ModeloAplicacaoControladorVeiculoGuia.Controlador is null)
                return;
            
            if (e.PropertyName != nameof(ModeloAplicacaoControladorVeiculoGuia.Sensores))
                return;

            if (sender is not ModeloAplicacaoControladorVeiculoGuia modeloAplicacao)
                return;

            RendimentoVeiculoGuia = modeloAplicacao.Sensores.Rendimento.ToString();
        }
        
        /// <summary>
        /// Cancel passes false to the model's close command and confirm passes true; both hide the
        /// compass menu first.
        /// </summary>
        private void FuncaoCancelarBussola()
        {
            MenuBussola = false;
            ModeloAplicacaoControladorVeiculoGuia.ComandoFecharBussolaTiroRecto.Execute(false);
        }
        
        private void FuncaoConfirmarBussola()
        {
            MenuBussola = false;
            ModeloAplicacaoControladorVeiculoGuia.ComandoFecharBussolaTiroRecto.Execute(true);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call this without
        /// arguments and the name stays correct after a rename.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
