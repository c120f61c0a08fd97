/*
 * Declares what the vehicle selector view model exposes to its view: a device monitor, the main
 * content currently shown together with the collection it comes from, and ICommand members. The
 * commands cover screen navigation, AB line and free-curve actions, border handling, section cut,
 * flags, autopilot and import. Most commands are get-only, so their instances are fixed by the
 * implementation, while ExibirTrabalho and Sair also have setters and can be replaced from
 * outside. EnumTiposDeTelas is settable as well, so the current screen kind can be changed without
 * going through a command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Solribex.Maquina.Controladores.Guide.Core.EnumTelas;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Presentation.View.Components.Seletor;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel
{
    public interface ISeletorModeloApresentacaoVeiculo
    {
      MonitorDispositivos MonitorDispositivos { get; }

      /// <summary>
      /// Get-only here, so the contract gives no way to assign the current content directly;
      /// changes must come from the implementation, such as its display commands.
      /// </summary>
      IModeloApresentacaoConteudoPrincipal ConteudoAtual { get; }
      ObservableCollection<IModeloApresentacaoConteudoPrincipal> ConteudosPrincipais { get; }
      /// <summary>
      /// Settable, unlike most of the commands, so the object that owns this view model can supply
      /// the action.
      /// </summary>
      ICommand ExibirTrabalho { get; set; }
      ICommand ExibirOperacao { get; }
      ICommand ExibirRelatorio { get; }
      ICommand ExibirConfiguracao { get; }
      ICommand ExibirNavegacao { get; }
      ICommand Voltar { get; }
      ICommand Sair { get; set; }

      ICommand BotaoRetaAB { get; }
      ICommand BotaoCurvaAB { get; }
      ICommand BotaoCurvaLivre { get; }
      ICommand BotaoPontoA { get; }
      ICommand BotaoPontoB { get; }
      ICommand BotaoManobra { get; }
      ICommand BotaoRealinhar { get; }

      ICommand BotaoPower { get; }

      ICommand BotaoCriarBandeira { get; }
      ICommand BotaoOcultarExibirBandeira { get; }
      ICommand BotaoCorteAutomatico { get; }
      ICommand BotaoCorteManual { get; }
      ICommand BotaoTipoDeLinha { get; }
      ICommand BotaoPilotoAutomatico { get; }
      ICommand BotaoVoltarMenu { get; }
      ICommand BotaoBussola { get; }

      ICommand BotaoReajustar { get; }

      ICommand BotaoGravarCurvaLivre { get; }

      //MENU CRIAR BORDADURA
      ICommand BotaoCriarBordadura { get; }
      ICommand BotaoMostrarOcultarBordadura { get; }
      ICommand BotaoMostrarOcultarMargemBordadura { get; }
      ICommand BotaoRealinharBordadura { get; }

      ICommand BotaoGerenciarAB { get; }
      ICommand BotaoGerenciarABReta { get; }

      ICommand BotaoImportarLinhas { get; }
      ICommand BotaoImportarBordadura { get; }
      /// <summary>
      /// Holds a screen kind from EnumTiposDeTelas, and its default is Operacao.
      /// </summary>
      EnumTiposDeTelas EnumTiposDeTelas { get; set; }
    }
}
