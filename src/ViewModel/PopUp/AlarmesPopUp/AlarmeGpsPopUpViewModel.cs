/*
 * Backs the GPS alarm popup, whose only action closes it by popping this view model from
 * navigation. Its dependency attribute asks for a single instance per dependency, unlike the other
 * popups, which use one instance per dependency. The close command is exposed as a settable
 * property that raises PropertyChanged, so a binding follows any replacement command.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Dependencia;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AlarmesPopUp;
[Dependencia(DependenciaAtributo.Instancia.InstanciaUnicaPorDependencia)]
public class AlarmeGpsPopUpViewModel: ModeloApresentacaoBase<Void, Void>
{
    #region campos
    private SynchronizedCommand comandoFecharPopUpGps;
    #endregion 
    #region propriedades
    public SynchronizedCommand ComandoFecharPopUpGps
    {
        get => comandoFecharPopUpGps;
        set
        {
            // Skips notification when the same command instance is assigned again.
            if (Equals(comandoFecharPopUpGps, value)) return;
            comandoFecharPopUpGps = value;
            OnPropertyChanged(nameof(ComandoFecharPopUpGps));
        }
    }
    #endregion 
    #region construtor
    public AlarmeGpsPopUpViewModel( Bus bus, MessageDialog messageDialog, NavigationController navigationController ) : base( bus, messageDialog, navigationController )
    {
        ComandoFecharPopUpGps = new SynchronizedCommand(TaskComandoFecharPopUpGps);
    }

    #endregion 
    #region métodos sobrescritos

    protected override Task OnRunFinishing() => Task.CompletedTask;

    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
    #endregion 
    
    #region métodos privados
    private async Task TaskComandoFecharPopUpGps() => await NavigationController.PopAsync(this);
    #endregion 
}
