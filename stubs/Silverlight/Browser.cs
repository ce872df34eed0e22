// Stand-in for the Silverlight runtime: System.Windows.Browser. No browser: the window answers Confirm as the host
// was told (yes unless told otherwise) and records what Navigate, Eval and Alert were given.
using System;
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public sealed class HtmlWindow
    {
        readonly List<string> navigated = new List<string>();
        readonly List<string> evaluated = new List<string>();
        readonly List<string> messages = new List<string>();

        internal HtmlWindow() { ConfirmAnswer = true; }

        /// <summary>Stand-in only: what Confirm answers (the host sets it; yes by default).</summary>
        public bool ConfirmAnswer { get; set; }
        /// <summary>Stand-in only: the addresses Navigate was given, in order.</summary>
        public IList<string> Navigated { get { return navigated; } }
        /// <summary>Stand-in only: the scripts Eval was given, in order.</summary>
        public IList<string> Evaluated { get { return evaluated; } }
        /// <summary>Stand-in only: the texts Confirm showed, in order.</summary>
        public IList<string> Messages { get { return messages; } }

        public bool Confirm(string confirmText) { messages.Add(confirmText); return ConfirmAnswer; }
        public object Eval(string code) { evaluated.Add(code); return null; }
        public void Navigate(Uri navigateToUri) { navigated.Add(navigateToUri.OriginalString); }
        public HtmlWindow Navigate(Uri navigateToUri, string target) { navigated.Add(navigateToUri.OriginalString); return this; }
    }

    public sealed class HtmlElement
    {
        internal HtmlElement() { }
        /// <summary>Stand-in only: how many times Focus was called.</summary>
        public int FocusCount { get; private set; }
        public void Focus() { FocusCount++; }
    }

    public static class HtmlPage
    {
        static HtmlWindow window = new HtmlWindow();
        static HtmlElement plugin = new HtmlElement();
        public static HtmlWindow Window { get { return window; } }
        public static HtmlElement Plugin { get { return plugin; } }
    }
}
