namespace Fentenex.Quavodor.Core.Model
{
	using System;
	using System.Windows.Input;
	using MvvmCross.Commands;

	/// <summary>
	/// The "add page" tile of a deck's page list: one button adds a blank page, the other adds
	/// pictures. It is shown among the pages but never stored.
	/// </summary>
	public class NewSnapshot : Snapshot
	{
		public string LabelAddBlancoPage { get; }

		public string LabelUploadFiles { get; }

		public ICommand AddBlancoPageCommand { get; }

		public ICommand UploadFilesCommand { get; }

		public NewSnapshot(string labelAddBlancoPage, string labelUploadFiles, Action addBlancoPage, Action uploadFiles)
		{
			LabelAddBlancoPage = labelAddBlancoPage;
			LabelUploadFiles = labelUploadFiles;
			AddBlancoPageCommand = new MvxCommand(addBlancoPage);
			UploadFilesCommand = new MvxCommand(uploadFiles);
		}
	}
}
