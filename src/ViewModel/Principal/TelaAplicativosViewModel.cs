namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal;

/// <summary>
/// Applications screen registered in the container; nothing binds to a member of it yet.
/// </summary>
public class TelaAplicativosViewModel
{
}
