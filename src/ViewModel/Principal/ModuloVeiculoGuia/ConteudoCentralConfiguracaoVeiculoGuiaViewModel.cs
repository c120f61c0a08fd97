/*
 * Backs a central configuration screen for the guide vehicle. It exposes commands that either push
 * GPS or system presenters onto a navigation stack or forward to commands owned by the shared
 * vehicle configuration object. It also shows GPS text read from the selected working device's
 * position status. The constructor stores its dependencies, wraps each private handler in a
 * SynchronizedCommand, and then fills the GPS text once. Presenters for GPS information, system
 * information and GPS configuration are built lazily through their factories on first use and
 * reused afterwards, and every push first switches to the injected synchronization context.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using PropertyChanged;

using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Configuracao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
using Solribex.Presentation.View;
using Solribex.Presentation.View.Components.Seletor;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;

#pragma warning disable CS1998

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia
{
    /// <summary>
    /// The PropertyChanged weaver adds INotifyPropertyChanged to this class, so bindings are told
    /// when its public properties change.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ConteudoCentralConfiguracaoVeiculoGuiaViewModel : IModeloApresentacaoConteudoPrincipal
    {
        private readonly SynchronizationContext synchronizationContext;
        /// <summary>
        /// Factories are only called on the first run of the matching command; the results are
        /// cached in the fields below.
        /// </summary>
        private readonly Factory<PresenterBase<ConfiguracaoVeiculoGpsViewModel, Void, Void>> fabricaConfiguracaoDoGps;
        private readonly Factory<PresenterBase<InformacaoDoGpsViewModel, Void, Void>> fabricaInformacaoDoGps;
        private readonly Factory<PresenterBase<InformacaoDoSistemaViewModel, Void, Void>> fabricaInformacaoDoSistema;

        /// <summary>
        /// Null until the matching command first runs; from then on the same presenter instance is
        /// pushed on every visit.
        /// </summary>
        private PresenterBase<InformacaoDoGpsViewModel, Void, Void> informacaoDoGps;
        private PresenterBase<InformacaoDoSistemaViewModel, Void, Void> informacaoDoSistema;
        private PresenterBase<ConfiguracaoVeiculoGpsViewModel, Void, Void> configuracaoDoGps;

        private String velocidadeGps;
        private String precisaoGps;
        private String quantidadeSatelitesGps;

        public ConteudoCentralConfiguracaoVeiculoGuiaViewModel(Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ConfiguracaoVeiculo configuracaoVeiculo, NavigationController navigationController, SynchronizationContext synchronizationContext,
            Factory<PresenterBase<ConfiguracaoVeiculoGpsViewModel, Void, Void>> fabricaConfiguracaoDoGps,
            Factory<PresenterBase<InformacaoDoGpsViewModel, Void, Void>> fabricaInformacaoDoGps,
            Factory<PresenterBase<InformacaoDoSistemaViewModel, Void, Void>> fabricaInformacaoDoSistema)
        {
            NavigationController = navigationController;
            ConfiguracaoVeiculo = configuracaoVeiculo;

            this.synchronizationContext = synchronizationContext;
            this.fabricaConfiguracaoDoGps = fabricaConfiguracaoDoGps;
            this.fabricaInformacaoDoGps = fabricaInformacaoDoGps;
            this.fabricaInformacaoDoSistema = fabricaInformacaoDoSistema;

            // The first three handlers are async and navigate; the vehicle handlers forward
            // synchronously to commands on ConfiguracaoVeiculo.
            ComandoInformacaoGps = new SynchronizedCommand(TaskInformacaoDoGps);
            ComandoInformacaoDoDispositivo = new SynchronizedCommand(TaskInformacaoDoSistema);
            ComandoConfiguracaoDoGps = new SynchronizedCommand(TaskConfiguracaoDoGps);
            ComandoVeiculoConfiguracaoDoVeiculo = new SynchronizedCommand(TaskVeiculoConfiguracaoDoVeiculo);
            ComandoVeiculoConfiguracaoImplemento = new SynchronizedCommand(TaskVeiculoConfiguracaoImplemento);
            ComandoVeiculoConfiguracaoDaSecao = new SynchronizedCommand(TaskVeiculoConfiguracaoDaSecao);
            ComandoVeiculoConfiguracaoBarraDeLuz = new SynchronizedCommand(TaskVeiculoConfiguracaoBarraDeLuz);
            ComandoVeiculoConfiguracaPilotoAutomatico = new SynchronizedCommand(TaskVeiculoConfiguracaoPilotoAutomatico);

            // Must stay after ConfiguracaoVeiculo is assigned, because the refresh dereferences
            // it; in the shown code the GPS text is refreshed only here or when a caller invokes
            // ExibirDadosNodoGps.
            ExibirDadosNodoGps();
        }

        public bool VisualizarAlarmeGps { get; set; }

        public Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ConfiguracaoVeiculo ConfiguracaoVeiculo { get; set; }

        public NavigationController NavigationController { get; set; }

        public SynchronizedCommand ComandoInformacaoGps { get; set; }

        public SynchronizedCommand ComandoInformacaoDoDispositivo { get; set; }

        public SynchronizedCommand ComandoConfiguracaoDoGps { get; set; }

        public SynchronizedCommand ComandoVeiculoConfiguracaoDoVeiculo { get; set; }

        public SynchronizedCommand ComandoVeiculoConfiguracaoImplemento { get; set; }

        public SynchronizedCommand ComandoVeiculoConfiguracaoDaSecao { get; set; }

        public SynchronizedCommand ComandoVeiculoConfiguracaoBarraDeLuz { get; set; }

        public SynchronizedCommand ComandoVeiculoConfiguracaPilotoAutomatico { get; set; }

        public String VelocidadeGps
        {
            get { return velocidadeGps; }
            set
            {
                // An identical string, compared ordinally, returns early and leaves the field as
                // it is, so a refresh with unchanged readings writes nothing.
                if (string.Equals(velocidadeGps, value, StringComparison.Ordinal)) 
                    return;

                velocidadeGps = value;
            }
        }

        public String PrecisaoGps
        {
            get { return precisaoGps; }
            set
            {
                // Same early return as VelocidadeGps, applied to the precision text.
                if (String.Equals(precisaoGps, value, StringComparison.Ordinal)) 
                    return;

                precisaoGps = value;
            }
        }

        public String QuantidadeSatelitesGps
        {
            get { return quantidadeSatelitesGps; }
            set
            {
                // Same early return, applied to the satellite count text.
                if (String.Equals(quantidadeSatelitesGps, value, StringComparison.Ordinal)) 
                    return;

                quantidadeSatelitesGps = value;
            }
        }

        /// <summary>
        /// Reads speed, PDOP and satellite count from the selected working device. When nothing is
        /// selected, the null-conditional chain yields null and each property becomes an empty
        /// string.
        /// </summary>
        public void ExibirDadosNodoGps()
        {
            // Speed uses its type's parameterless ToString, while the two values below are
            // formatted with the invariant culture and so do not depend on the current culture's
            // decimal separator.
            VelocidadeGps = ConfiguracaoVeiculo.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado?.Status.StatusSensorPosicao.Velocidade.ToString() ?? String.Empty;

            PrecisaoGps = ConfiguracaoVeiculo.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado?.Status.StatusSensorPosicao.PDop.ToString(CultureInfo.InvariantCulture) ?? String.Empty;

            QuantidadeSatelitesGps = ConfiguracaoVeiculo.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado?.Status.StatusSensorPosicao.NumSatelites.ToString(CultureInfo.InvariantCulture) ?? String.Empty;
        }

        private async Task TaskInformacaoDoGps()
        {
            // ??= builds the presenter only when the field is still null, so a second press pushes
            // the instance created by the first.
            informacaoDoGps ??= this.fabricaInformacaoDoGps.Create();

            // Creation may happen on whatever context the command runs on, but after this await
            // PushAsync is called on the injected synchronization context.
            await ContextSwitcher.SwitchTo(synchronizationContext);

            await this.NavigationController.PushAsync(informacaoDoGps).WithSync();
        }

        private async Task TaskInformacaoDoSistema()
        {
            // Same lazy creation and context switch as the GPS information handler, for the system
            // information presenter.
            informacaoDoSistema ??= this.fabricaInformacaoDoSistema.Create();

            await ContextSwitcher.SwitchTo(synchronizationContext);

            await this.NavigationController.PushAsync(informacaoDoSistema).WithSync();
        }

        private async Task TaskConfiguracaoDoGps()
        {
            // Same pattern again, caching the GPS configuration presenter in its own field so the
            // three screens never share an instance.
            configuracaoDoGps ??= this.fabricaConfiguracaoDoGps.Create();

            await ContextSwitcher.SwitchTo(synchronizationContext);

            await this.NavigationController.PushAsync(configuracaoDoGps).WithSync();
        }

        private void TaskVeiculoConfiguracaoDoVeiculo()
        {
            // Forwards to a command owned by the shared vehicle configuration, passing null as its
            // parameter; the implement, section and light bar handlers below do the same with
            // their own commands.
            ConfiguracaoVeiculo.ExibirConfiguracaoVeiculo.Execute(null);
        }

        private void TaskVeiculoConfiguracaoImplemento()
        {
            ConfiguracaoVeiculo.ExibirConfiguracaoImplementoVeiculo.Execute(null);
        }

        private void TaskVeiculoConfiguracaoDaSecao()
        {
            ConfiguracaoVeiculo.ExibirConfiguracaoSecaoVeiculo.Execute(null);
        }

        private void TaskVeiculoConfiguracaoBarraDeLuz()
        {
            ConfiguracaoVeiculo.ExibirConfiguracaoBarraDeLuzVeiculo.Execute(null);
        }

        private void TaskVeiculoConfiguracaoPilotoAutomatico()
        {

        }
    }
}
