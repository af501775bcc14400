/*
 * Bindable description of one tab: its id, page type, view model, title, optional icon asset name,
 * active flag and an OnActive callback. The AddINotifyPropertyChangedInterface attribute has
 * PropertyChanged.Fody raise change notifications for the settable properties.
 */
namespace Fentenex.Quavodor.Core.Model
{
	using MvvmCross.ViewModels;
	using PropertyChanged;
	using System;

	[AddINotifyPropertyChangedInterface]
	public class Tab
	{
		/// <summary>
		/// Set only by the constructors, so outside code can read the view model but not replace
		/// it.
		/// </summary>
		public MvxViewModel ViewModel { get; private set; }

		public int Id { get; set; }

		public TabPageEnum PageType { get; set; }

		public string Title { get; set; }

		public string AssetName { get; set; }

		public bool Active { get; set; }

		public Action OnActive { get; set; }

		public Tab(int id, TabPageEnum tabPageEnum, MvxViewModel viewModel, string title, string iconName, bool active = false)
		{
			this.Id = id;
			this.PageType = tabPageEnum;
			this.ViewModel = viewModel;
			this.Title = title;
			this.AssetName = iconName;
			this.Active = active;
		}

		/// <summary>
		/// With this overload AssetName stays null.
		/// </summary>
		public Tab(int id, TabPageEnum pageType, MvxViewModel viewModel, string title, bool active = false)
		{
			this.Id = id;
			this.PageType = pageType;
			this.ViewModel = viewModel;
			this.Title = title;
			this.Active = active;
		}
	}
}
