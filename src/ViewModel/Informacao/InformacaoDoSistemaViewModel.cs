/*
 * Backs a system information page that holds no data of its own and offers only a back command
 * that pops the page from navigation. Dispose releases that command before handing off to the base
 * disposal.
 */
using System.Windows.Input;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal;
using Solribex.Dependencia;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Presentation.View;
namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao
{
    [Dependencia(DependenciaAtributo.Instancia.InstanciaPorDependencia)]
    public class InformacaoDoSistemaViewModel:ModeloApresentacaoBase<Void, Void>
    {
        #region Campos

        private readonly SynchronizedCommand comandoVoltar;
        #endregion
        #region construtor

        public InformacaoDoSistemaViewModel(Bus bus, MessageDialog messageDialog, NavigationController navigationController) : base(bus, messageDialog, navigationController)
        {
            comandoVoltar = new SynchronizedCommand(TaskBtnVoltar);
        }
        #endregion

        #region propriedades

        public ICommand BtnVoltar => comandoVoltar;
        #endregion
        
        #region Metodos publicos

        /// <summary>
        /// Pops this view model off the navigation stack and passes no result back.
        /// </summary>
        public async Task TaskBtnVoltar() => await NavigationController.PopAsync(this);
        
        #endregion
        
        #region Metodos sobrescritos

        protected override Task OnRunFinishing() => Task.CompletedTask;

        protected override Task OnRunStarting(Void input) => Task.CompletedTask;

        public void Run()
        {
          
        }

        protected override void Dispose(bool disposing)
        {
            // The command is created in the constructor, so it is disposed here before
            // base.Dispose runs.
            comandoVoltar?.Dispose(); 
            
            base.Dispose(disposing);
        }
        #endregion
    }
}
