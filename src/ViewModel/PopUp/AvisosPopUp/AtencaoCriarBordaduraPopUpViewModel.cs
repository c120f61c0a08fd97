/*
 * Backs a yes/no confirmation popup for creating a border. Both buttons run the same action,
 * popping this view model from navigation, so nothing here records or passes on which answer was
 * chosen. Starting and finishing the run both complete immediately with no work.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using System.Windows.Input;
using Solribex.Dependencia;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AvisosPopUp;

[Dependencia(DependenciaAtributo.Instancia.InstanciaPorDependencia)]
public class AtencaoCriarBordaduraPopUpViewModel: ModeloApresentacaoBase<Void, Void>
{
   #region Campos

    private readonly SynchronizedCommand comandoBtnSim;
    private readonly SynchronizedCommand comandoBtnNao;
   #endregion

    #region construtor

    public AtencaoCriarBordaduraPopUpViewModel(Bus bus, MessageDialog messageDialog,
        NavigationController navigationController) : base(bus, messageDialog, navigationController)
    {
        comandoBtnNao = new SynchronizedCommand(TaskBtnNao);
        comandoBtnSim = new SynchronizedCommand(TaskBtnSim);
    }
    #endregion
    
    #region propriedades

    public ICommand BtnSim => comandoBtnSim;
    public ICommand BtnNao => comandoBtnNao; 
    #endregion
    
    #region Metodos publicos

    /// <summary>
    /// Identical to TaskBtnNao: it pops this view model and returns no result.
    /// </summary>
    public async Task TaskBtnSim() => await NavigationController.PopAsync(this);

    public async Task TaskBtnNao() => await NavigationController.PopAsync(this);
 
    #endregion
    
    #region Metodos sobrescrito

    protected override Task OnRunFinishing() => Task.CompletedTask;

    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
    #endregion
}
