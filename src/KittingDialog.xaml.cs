/*
 * Shows a modal WPF dialog that can run a caller-supplied delegate in the background and closes
 * itself when that delegate returns. ShowDialog(param) starts the delegate on a task before
 * blocking in the base ShowDialog. The task stores the delegate's return value in
 * BackgroundTaskResult, clears BackgroundTask and closes the window through the dispatcher.
 * OnClosing holds a user close while the delegate is still running and requests cancellation
 * instead. Button handlers set Result and Status, which the delegate can read from the sender
 * argument, and ChangeGrid shows one child grid of Grid_Main at a time.
 */
using FlashAirSetupTool.Log;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using NLog;

#pragma warning disable 1591

namespace FlashAirSetupTool
{
    public partial class KittingDialog : Window, IDisposable
    {
        /// <summary>
        /// The delegate receives this dialog as sender, the object passed to ShowDialog and the
        /// cancellation token; its return value becomes BackgroundTaskResult.
        /// </summary>
        public delegate object BackgroundTaskDelegate(object sender, object param, CancellationToken cts);
        public BackgroundTaskDelegate BackgroundTask;
        public object BackgroundTaskResult;

        private CancellationTokenSource tokenSource;
        private Task task;

        //プロパティ
        public BitmapSource BitmapIcon { get; set; }
        
        private STS status;
        public STS Status
        {
            get { return status; }
            set
            {
                // Only an actual change is logged, so assigning the current state again adds no
                // log entry.
                if (status != value) { DeveloperLogger.Debug("Status=" + value); }
                status = value;
            }
        }
        /// <summary>
        /// Starts as SUCCESS, so a run in which nothing assigns Result reports success.
        /// </summary>
        private RESULT result = RESULT.SUCCESS;
        public RESULT Result
        {
            get { return result; }
            set
            {
                if (result != value) { DeveloperLogger.Debug("Result=" + value); }
                result = value;
            }
        }

        public enum STS { WAIT_EJECT, WAIT_INSERT, VALIDATE, SHOW_RESULT, FINISH }
        public enum RESULT { SUCCESS, RETRY, CANCEL }

        public KittingDialog()
        {
            InitializeComponent();
            Title = Properties.Resources.APPLICATION_TITLE + " " + String.Format(Properties.Resources.APPLICATION_TITLE_VERSION, Assembly.GetExecutingAssembly().GetName().Version);
            // Bindings in the window resolve against this instance, which is how BitmapIcon
            // reaches the view.
            DataContext = this;
            using (Icon icon = SystemIcons.Information)
                BitmapIcon = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        public bool? ShowDialog(Object param)
        {
            if (BackgroundTask != null)
            {
                tokenSource = new CancellationTokenSource();
                // The token passed to StartNew only stops the task from starting if cancellation
                // comes first; to stop early, the delegate must check the token itself.
                task = Task.Factory.StartNew(() =>
                {
                    BackgroundTaskResult = BackgroundTask(this, param, tokenSource.Token);
                    // Clearing the delegate before Close lets OnClosing treat the work as finished
                    // and allow this close.
                    BackgroundTask = null;

                    //ダイアログを閉じる
                    Dispatcher.Invoke(() =>
                    {
                        // Close must run on the UI thread, so the worker thread invokes it through
                        // the dispatcher.
                        Close();
                    });
                }, tokenSource.Token);
            }

            // Blocks until the window closes, while the task may already be running.
            return base.ShowDialog();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A close is held back only while the delegate has not returned and the task has not
            // ended; in any other case the window closes normally.
            if (task != null && BackgroundTask != null && task.Status != TaskStatus.Canceled && task.Status != TaskStatus.RanToCompletion && task.Status != TaskStatus.Faulted)
            {
                if (tokenSource != null)
                {
                    DeveloperLogger.Debug("Task Cancel requested.");
                    Result = RESULT.CANCEL;
                    tokenSource.Cancel();
                }
                // The window stays open until the worker finishes and calls Close itself.
                e.Cancel = true;
                // Disabling the visible cancel button keeps the user from repeating the request.
                if (Button_Progress_Cancel.Visibility == Visibility.Visible) { Button_Progress_Cancel.IsEnabled = false; }
            }
        }

        private void Button_Kitting_Failed1_OK_Click(object sender, RoutedEventArgs e)
        {
            Status = STS.VALIDATE;
        }

        private void Button_Kitting_Failed2_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Result = RESULT.CANCEL;
            Status = STS.FINISH;
        }

        private void Button_Before_Reject_OK_Click(object sender, RoutedEventArgs e)
        {
            Status = STS.VALIDATE;
        }

        private void Button_Success_OK_Click(object sender, RoutedEventArgs e)
        {
            Result = RESULT.SUCCESS;
            Status = STS.FINISH;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Result = RESULT.CANCEL;
            Status = STS.FINISH;
        }

        private void WindowsFormsHost_Loaded(object sender, RoutedEventArgs e)
        {
            WindowsFormsHost Host = (WindowsFormsHost)sender;
            // The hosted child must be a PictureBox; any other child makes this cast throw.
            PictureBox pictureBox = (PictureBox)Host.Child;
            pictureBox.Image = Properties.Resources.waiting_anime;
        }

        public void ChangeGrid(Grid targetGrid)
        {
            DeveloperLogger.Debug("Change Kitting Dialog Grid: " + targetGrid.Name);
            foreach (Object children in Grid_Main.Children)
            {
                Grid grid = children as Grid;
                if (grid != null)
                {
                    // Children that are not grids are left unchanged. If targetGrid is not a child
                    // of Grid_Main, every grid collapses.
                    grid.Visibility = grid == targetGrid ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        #region IDisposable メンバー

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // After disposal tokenSource is null, so a later close during a running task is still
            // held back but sends no cancellation.
            if (disposing && tokenSource != null) { tokenSource.Dispose(); tokenSource = null; }
        }
        #endregion
    }
}
