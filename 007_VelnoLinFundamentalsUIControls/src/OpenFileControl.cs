/*
 * Wraps the WPF open-file dialog in a control whose settings are properties, several of them
 * dependency properties, so they can be set in markup or bound. The constructor seeds those
 * properties from a freshly created dialog's defaults. Launch stores a callback and starts a
 * dispatcher timer. The timer's first tick stops it, builds a new dialog from the current property
 * values, shows it, copies the dialog's settings and selection back into the properties, and
 * passes the dialog result to the callback. The selection is read from FileName and FileNames once
 * the callback runs.
 */
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelnoLin.Fundamentals.UI.Controls
{
	/// <summary>
    /// Exposes a <see cref="ContentControl"/>-based wrapper around <see cref="Microsoft.Win32.OpenFileDialog"/>.
	/// </summary>
	public class OpenFileControl : ContentControl
	{
        /// <summary>
        /// Used to defer showing the dialog to a later dispatcher pass, so the dialog never opens
        /// inside the Launch call itself.
        /// </summary>
        private DispatcherTimer _loadTimer;
        /// <summary>
        /// Callback from the most recent Launch call; it stays null if Launch was never called.
        /// </summary>
        private Action<bool?>? _onReady;

		public OpenFileControl()
		{
            // A throwaway dialog used only to read its default settings, so the control starts
            // with the same values as an unconfigured dialog.
            OpenFileDialog openFileDialog = new OpenFileDialog();

            Filter = openFileDialog.Filter;
            DefaultExt = openFileDialog.DefaultExt;
            InitialDirectory = openFileDialog.InitialDirectory;
            Title = openFileDialog.Title;
            Multiselect = openFileDialog.Multiselect;
            CheckFileExists = openFileDialog.CheckFileExists;
            CheckPathExists = openFileDialog.CheckPathExists;
            ShowReadOnly = openFileDialog.ShowReadOnly;
            ValidateNames = openFileDialog.ValidateNames;
            // Owner defaults to the application's main window, so the dialog is modal to it unless
            // Owner is later set to null.
            Owner = Application.Current.MainWindow;

            _loadTimer = new DispatcherTimer();
		}

        public static readonly DependencyProperty DefaultExtProperty = DependencyProperty.Register(nameof(DefaultExt), typeof(string), typeof(OpenFileControl));
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register(nameof(FileName), typeof(string), typeof(OpenFileControl));
        public static readonly DependencyProperty FilterProperty = DependencyProperty.Register(nameof(Filter), typeof(string), typeof(OpenFileControl));
        public static readonly DependencyProperty InitialDirectoryProperty = DependencyProperty.Register(nameof(InitialDirectory), typeof(string), typeof(OpenFileControl));
        public static readonly DependencyProperty OpenFileProperty = DependencyProperty.Register("OpenFile", typeof(Stream), typeof(OpenFileControl));
        public static readonly DependencyProperty OpenFilesProperty = DependencyProperty.Register("OpenFiles", typeof(Stream[]), typeof(OpenFileControl));
        /// <summary>
        /// Registered as Window while the wrapper property exposes object; the dialog code casts it
        /// back with as Window.
        /// </summary>
        public static readonly DependencyProperty OwnerProperty = DependencyProperty.Register(nameof(Owner), typeof(Window), typeof(OpenFileControl));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(OpenFileControl));

        /// <inheritdoc cref="OpenFileDialog.DefaultExt"/>
        public string? DefaultExt
        {
            get => (string?)GetValue(DefaultExtProperty);
            set => SetValue(DefaultExtProperty, value);
        }

        /// <inheritdoc cref="OpenFileDialog.FileName"/>
        public string? FileName
        {
            get => (string?)GetValue(FileNameProperty);
            set => SetValue(FileNameProperty, value);
        }

        /// <inheritdoc cref="OpenFileDialog.FileNames"/>
        public List<string> FileNames { get; private set; }

        /// <inheritdoc cref="OpenFileDialog.Filter"/>
        public string? Filter
        {
            get => (string?)GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        /// <inheritdoc cref="OpenFileDialog.InitialDirectory"/>
        public string? InitialDirectory
        {
            get => (string?)GetValue(InitialDirectoryProperty);
            set => SetValue(InitialDirectoryProperty, value);
        }

        /// <inheritdoc cref="OpenFileDialog.AddExtension"/>
        public bool AddExtension { get; set; }

        /// <summary>
        /// The parent window to start the modal dialog from.
        /// </summary>
        /// <remarks>
        /// If <c>null</c> is set, the dialog will be modeless.
        /// Defaults to <see cref="Application.MainWindow"/>.
        /// </remarks>
        public object? Owner
        {
            get => GetValue(OwnerProperty);
            set => SetValue(OwnerProperty, value);
        }

        /// <inheritdoc cref="OpenFileDialog.Title"/>
        public string? Title
        {
            get => (string?)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <inheritdoc cref="OpenFileDialog.Multiselect"/>
        public bool Multiselect { get; set; }

        /// <inheritdoc cref="OpenFileDialog.CheckFileExists"/>
        public bool CheckFileExists { get; set; }

        /// <inheritdoc cref="OpenFileDialog.CheckPathExists"/>
        public bool CheckPathExists { get; set; }

        /// <inheritdoc cref="OpenFileDialog.ShowReadOnly"/>
        public bool ShowReadOnly { get; set; }

        /// <inheritdoc cref="OpenFileDialog.ValidateNames"/>
        public bool ValidateNames { get; set; }

		/// <summary>
		/// In order to maintain maximal proximity to the actual
		/// <see cref="OpenFileDialog"/>, the control is loaded asynchronously.
        /// <para>When async load is finished, the open-file dialog will launch.</para>
		/// Results available through the associated properties.
		/// </summary>
		public void Launch(Action<bool?> onReady)
		{
            // Replaces any earlier callback. The dialog is opened by the tick handler, not here.
            _onReady = onReady;
            _loadTimer.Tick += _loadTimer_Tick;
            _loadTimer.Start();
        }

        private void _loadTimer_Tick(object? sender, EventArgs e)
        {
            // Stopping and unsubscribing before the dialog is shown makes one Launch lead to one
            // tick; otherwise each further tick would build and show another dialog.
            _loadTimer.Stop();
            _loadTimer.Tick -= _loadTimer_Tick;

            WrapMicrosoftWin32OpenFileDialog();
        }

        private void WrapMicrosoftWin32OpenFileDialog()
        {
            // A new dialog is built on every launch, so the only thing carried over between
            // launches is what was written back into the properties.
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = Filter;
            openFileDialog.DefaultExt = DefaultExt;
            openFileDialog.InitialDirectory = InitialDirectory;
            openFileDialog.FileName = FileName;
            openFileDialog.Title = Title;
            openFileDialog.Multiselect = Multiselect;
            openFileDialog.CheckFileExists = CheckFileExists;
            openFileDialog.CheckPathExists = CheckPathExists;
            openFileDialog.ShowReadOnly = ShowReadOnly;
            openFileDialog.ValidateNames = ValidateNames;

            bool? dialogResult = null;

            // A non-null Owner that is not a Window reaches ShowDialog as null because of the as
            // cast.
            if (Owner is not null)
            {
                dialogResult = openFileDialog.ShowDialog(Owner as Window);
            }
            else
            {
                dialogResult = openFileDialog.ShowDialog();
            }

            // Writing the dialog's values back lets the next Launch start from the folder, filter
            // and file the user ended with.
            Filter = openFileDialog.Filter;
            DefaultExt = openFileDialog.DefaultExt;
            InitialDirectory = openFileDialog.InitialDirectory;
            Title = openFileDialog.Title;
            FileName = openFileDialog.FileName;
            // FileNames is assigned only here, so it has no value until the first dialog has
            // closed.
            FileNames = openFileDialog.FileNames.ToList();
            
            // Called last so the callback sees the updated properties; its argument is the
            // ShowDialog result.
            _onReady?.Invoke(dialogResult);
        }
    }
}
