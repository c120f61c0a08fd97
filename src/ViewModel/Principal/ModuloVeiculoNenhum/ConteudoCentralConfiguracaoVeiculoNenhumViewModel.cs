/*
 * Backs the no-vehicle configuration screen with two commands that push an information page onto
 * the navigation stack. The factories are held instead of the presenters, so a page is built only
 * when its command first runs. After that, the stored presenter is pushed again on each run, and
 * its view model's state carries over between visits.
 */
using PropertyChanged;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Presentation.View;
using Solribex.Presentation.View.Components.Seletor;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;

/// <summary>
/// Configuration screen of the no-vehicle mode: it opens the GPS information and system information
/// pages, each presenter created on first use and reused.
/// </summary>
[AddINotifyPropertyChangedInterface]
public class ConteudoCentralConfiguracaoVeiculoNenhumViewModel : IModeloApresentacaoConteudoPrincipal
{
    /// <summary>
    /// Injected as factories so that building the container, or this screen, does not build either
    /// page.
    /// </summary>
    private readonly Factory<PresenterBase<InformacaoDoGpsViewModel, Void, Void>> fabricaInformacaoDoGps;
    private readonly Factory<PresenterBase<InformacaoDoSistemaViewModel, Void, Void>> fabricaInformacaoDoSistema;

    /// <summary>
    /// Stays null until its command first runs, and then holds the single presenter that every
    /// later push reuses.
    /// </summary>
    private PresenterBase<InformacaoDoGpsViewModel, Void, Void> informacaoDoGps;
    private PresenterBase<InformacaoDoSistemaViewModel, Void, Void> informacaoDoSistema;

    public ConteudoCentralConfiguracaoVeiculoNenhumViewModel(VeiculoNenhum veiculoNenhum,
        NavigationController navigationController,
        Factory<PresenterBase<InformacaoDoGpsViewModel, Void, Void>> fabricaInformacaoDoGps,
        Factory<PresenterBase<InformacaoDoSistemaViewModel, Void, Void>> fabricaInformacaoDoSistema)
    {
        VeiculoNenhum = veiculoNenhum;
        NavigationController = navigationController;
        this.fabricaInformacaoDoGps = fabricaInformacaoDoGps;
        this.fabricaInformacaoDoSistema = fabricaInformacaoDoSistema;

        // Each command wraps its task, and ComandoInformacaoDoDispositivo is the one that opens
        // the system-information page.
        ComandoInformacaoGps = new SynchronizedCommand(TaskInformacaoDoGps);
        ComandoInformacaoDoDispositivo = new SynchronizedCommand(TaskInformacaoDoSistema);
    }

    public VeiculoNenhum VeiculoNenhum { get; }

    public NavigationController NavigationController { get; }

    public SynchronizedCommand ComandoInformacaoGps { get; }

    public SynchronizedCommand ComandoInformacaoDoDispositivo { get; }

    private async Task TaskInformacaoDoGps()
    {
        // ??= creates the presenter only while the field is still null, so repeated taps reuse the
        // first instance.
        informacaoDoGps ??= fabricaInformacaoDoGps.Create();
        // The task finishes only when the push's task does, so the command's work covers the whole
        // time the page stays open.
        await NavigationController.PushAsync(informacaoDoGps).WithSync();
    }

    private async Task TaskInformacaoDoSistema()
    {
        informacaoDoSistema ??= fabricaInformacaoDoSistema.Create();
        await NavigationController.PushAsync(informacaoDoSistema).WithSync();
    }
}
