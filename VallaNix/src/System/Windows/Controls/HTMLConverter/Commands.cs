/*
 * Supplies routed commands for hyperlink navigation and text actions. HyperlinkGoBack and
 * HyperlinkGoForward return the built-in NavigationCommands, while CopyAllText and BrowseTo each
 * return a single RoutedUICommand owned by CommandsExtended.
 */
using System.Windows.Input;

namespace System.Windows.Controls.HTMLConverter
{
	public enum CommandExtended
	{
		HyperlinkGoBack,
		HyperlinkGoForward,
		CopyAllText,
		BrowseTo
	}

	public static class CommandsExtended
	{
		/// <summary>
		/// These are static fields, so every caller gets the same command instance.
		/// </summary>
		private static readonly RoutedUICommand copyAllText = new RoutedUICommand("Copy All Text", "CopyAllText", typeof(CommandsExtended));
		private static readonly RoutedUICommand browseTo = new RoutedUICommand("Browse To", "BrowseTo", typeof(CommandsExtended));

		public static RoutedUICommand HyperlinkGoBack
		{
			get { return NavigationCommands.BrowseBack; }
		}

		public static RoutedUICommand HyperlinkGoForward
		{
			get { return NavigationCommands.BrowseForward; }
		}

		public static RoutedUICommand CopyAllText
		{
			get { return copyAllText; }
		}

		public static RoutedUICommand BrowseTo
		{ get { return browseTo; } }
	}
}
