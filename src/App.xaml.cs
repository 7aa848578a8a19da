/*
 * Enforces a single running instance of the app across sessions with a named mutex, and lets a
 * second launch bring the first one's window forward over an IPC remoting channel. OnStartUp takes
 * the mutex and publishes a Handler object; a launch that fails to get the mutex calls that
 * Handler and shuts down. OnExit releases the mutex and channel that OnStartUp saved in static
 * fields.
 */
using FlashAirSetupTool.Log;
using FlashAirSetupTool.Util;
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

namespace FlashAirSetupTool
{
	public partial class App : Application
	{
		private static Mutex mutex = null;
		private static bool mutexGot = false;

		private static IpcServerChannel ServerChannel = null;

		private void OnStartUp(object sender, StartupEventArgs e)
		{
			//バージョン情報を取得
			var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			DeveloperLogger.Debug(string.Format("Application is Startup. {0}", versionInfo.FileVersion));

			//二重起動チェック
			var mutexSecurity = new MutexSecurity();
			// Granting Synchronize and Modify to everyone lets processes of other users open and
			// wait on the same mutex.
			var mutexAccessRule = new MutexAccessRule(
				new SecurityIdentifier(WellKnownSidType.WorldSid, null),
				MutexRights.Synchronize | MutexRights.Modify,
				AccessControlType.Allow);
			mutexSecurity.AddAccessRule(mutexAccessRule);
			// The Global prefix puts the name in the machine-wide namespace, so instances in
			// different sessions see one mutex.
			var mutexName = @"Global\" + this.GetType().Assembly.GetName().Name;
			bool createdNew;
			mutex = new Mutex(false, mutexName, out createdNew, mutexSecurity);
			// A zero timeout makes this a non-blocking test: true only when no other process holds
			// the mutex.
			mutexGot = mutex.WaitOne(TimeSpan.Zero, false);

			//プロセス間通信のサーバーインスタンスを作成
			try
			{
				var uniqueChannelName = "864C2958-0CFD-46CA-BA2D-B58EDCEC231E";
				var channelProperties = new Hashtable();
				channelProperties["portName"] = uniqueChannelName;
				// Only the current Windows user's identity may connect to this channel.
				channelProperties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
				var serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
				ServerChannel = new IpcServerChannel(channelProperties, serverProvider);
				ChannelServices.RegisterChannel(ServerChannel, true);
				RemotingServices.Marshal(new Handler(), "handler", typeof(Handler));
			}
			catch (Exception)
			{
			}

			if (!mutexGot)
			{
				//二重起動
				try
				{
					//既に起動している場合
					ChannelServices.RegisterChannel(new IpcClientChannel(), true);
					var handler = (Handler)Activator.GetObject(typeof(Handler), "ipc://864C2958-0CFD-46CA-BA2D-B58EDCEC231E/handler");
					handler.Handle();
				}
				catch (Exception)
				{
					// Shown when the running instance cannot be reached over the channel.
					MessageBox.Show(
						FlashAirSetupTool.Properties.Resources.MESSAGE_DUPLICATE_LAUNCH
						, FlashAirSetupTool.Properties.Resources.MESSAGE_DUPLICATE_LAUNCH_TITLE
						, MessageBoxButton.OK
						, MessageBoxImage.Warning);
				}

				//シャットダウン
				Shutdown();
			}
			else
			{
				//ソフトウェアレンダリング
				//※仮想コネクションでの描画を、ハードウェアレンダリングで描画すると
				//　画面が正常に表示されない端末が確認されたため、本対応を実施した。
				System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
			}

		}

		private void OnExit(object sender, ExitEventArgs e)
		{
			try
			{
				DeveloperLogger.Debug("Application is Exit.");
				if (mutex != null)
				{
					// Only the owning thread may release a mutex, so ReleaseMutex is called only
					// after a successful WaitOne.
					if (mutexGot)
					{
						mutex.ReleaseMutex();
					}
					mutex.Close();
				}

				if (ServerChannel != null)
				{
					ChannelServices.UnregisterChannel(ServerChannel);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 起動カルチャ設定処理
		/// </summary>
		/// <param name="culture"></param>
		public static void SetCulture(string culture)
		{
			// カルチャコードが設定されていない場合はシステム既定値を設定
			if (string.IsNullOrEmpty(culture))
			{
				culture = System.Globalization.CultureInfo.CurrentCulture.Name;
			}

			// カルチャ情報の作成
			if (!string.IsNullOrEmpty(culture))
			{
				var ci = new System.Globalization.CultureInfo(culture);
				// ツールに適用
				System.Threading.Thread.CurrentThread.CurrentCulture = ci;
				System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
			}
		}

		private class Handler : MarshalByRefObject
		{
			public void Handle()
			{
				// Remoting calls arrive on a worker thread, so the window lookup is run on the UI
				// dispatcher.
				App.Current.Dispatcher.Invoke(() =>
				{
					var mainWindow = (HwndSource)PresentationSource.FromVisual(Application.Current.MainWindow);
					var parentHandle = mainWindow.Handle;
					ViewUtility.ActiveWindow(parentHandle);
				});
			}

			public override object InitializeLifetimeService()
			{
				// Returning null gives the published object an unlimited lease, so remoting never
				// expires it.
				return null;
			}
		}
	}
}
