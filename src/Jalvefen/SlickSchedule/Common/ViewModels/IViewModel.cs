/*
 * A view model that wraps a model of type T, which Initialize supplies and Model reads back.
 */
namespace Jalvefen.SlickSchedule.Common.ViewModels
{
	public interface IViewModel<T>
	{
		T Model { get; }
		void Initialize(T model);
	}
}
