/*
 * Backs a sensor-reading inversion notice popup that has no commands or state. Closing it must
 * happen outside this class, and its run hooks complete at once.
 */
using System;
using Solribex.Dependencia;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AvisosPopUp;

[Dependencia(DependenciaAtributo.Instancia.InstanciaPorDependencia)]
public class AvisoInverterLeituraDoSensorPopUpViewModel:ModeloApresentacaoBase<Void, Void>
{
    #region construtor
    public AvisoInverterLeituraDoSensorPopUpViewModel(Bus bus, MessageDialog messageDialog, NavigationController navigationController) : base(bus, messageDialog, navigationController)
    {
        
    }

    #endregion
    
    #region Metodos sobrescritos

    protected override Task OnRunFinishing() => Task.CompletedTask;

    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
    #endregion
}
