// Stand-in for the maker's framework: creates a T from the container on each call.
using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Presentation.View;

public class Factory<T>(IServiceProvider provider)
{
    public T Create() => provider.GetRequiredService<T>();
}
