/*
 * Builds an IViewModel for a given model, typed by that model's type.
 */
namespace Jalvefen.SlickSchedule.Common.ViewModels
{
	public interface IViewModelFactory
	{
		IViewModel<T> CreateViewModel<T>(T model);
	}
}
