/*
 * Builds one config object; the out modifier makes the interface covariant.
 */
namespace IxreZo.Core.Generators.Config.Abstractions;

public interface IConfigGenerator<out TObject>
{
    TObject Generate();
}
