/*
 * Loads a comma-separated list of named commands into the list box, then turns the user's
 * selection into a temporary batch file and runs it. Each item carries two commands, one for
 * setting and one for resetting. The TCP checkbox adds or removes TcpAckFrequency on network
 * interfaces in the registry. Both buttons end by restarting Windows or asking the user to
 * restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace CuFOS
{
	///<summary>
	/// MainWindow.xaml の相互作用ロジック
	///</summary>
	public partial class MainWindow : Window
	{
		private const string TCPINTKEY = "SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces";

		public void ErrorMsg( string strMessage )
		{
			MessageBox.Show( strMessage, "エラーが発生しました", MessageBoxButton.OK );
		}

		// 設定ファイルの読み込み
		public void ReadCsv( string strFilename )
		{
			try
			{
				// リストボックスをクリア
				lstSetting.Items.Clear();

				// バッチファイルのリストを作成
				using ( var sr = new StreamReader( strFilename ) )
				{
					while ( !sr.EndOfStream )
					{
						// Each line needs at least three comma-separated fields. A shorter line
						// throws, and the catch reports it, leaving the items read so far in the
						// list.
						string[] values = sr.ReadLine().Split( ',' );
						var li = new ListBoxItem();						
						// Content is the display name, ToolTip holds the set command and Tag holds
						// the reset command. The button handlers read the commands back from these
						// properties.
						li.Content = values[0];	// 表示名
						li.ToolTip = values[1];	// 実行動作
						li.Tag = values[2];     // 実行オプション
						lstSetting.Items.Add( li );
					}
				}
			}
			catch(Exception ex )
			{
				ErrorMsg(ex.Message);
			}
		}

		// TCP ACKの設定(TcpAckFrequency)
		public void SetTCPAckRegistory()
		{
			try
			{
				// Tcpipのサブキーを列挙
				using var tcpKey = Registry.LocalMachine.OpenSubKey( TCPINTKEY, false );
				foreach ( string name in tcpKey.GetSubKeyNames() )
				{
					// 列挙したキーを書き込みモードで開く
					using var rsk = Registry.LocalMachine.OpenSubKey( TCPINTKEY + "\\" + name, true );

					// IPアドレスを持っているネットワークのみチェック
					bool hasIP = false;
					// Only interfaces that have a DhcpIPAddress or IPAddress value get
					// TcpAckFrequency=1. Interfaces without an address are left alone.
					foreach ( string val in rsk.GetValueNames() )
					{
						if ( val == "DhcpIPAddress" || val == "IPAddress" )
							hasIP = true;
					}

					// TCPAckFrequencyの書き込み（1）
					if ( hasIP ) rsk.SetValue( "TcpAckFrequency", 1 );
				}
			}
			catch( Exception ex )
			{
				// Opening these HKLM keys for writing fails without the needed rights. The error
				// is shown here, and interfaces processed before it keep their changes.
				ErrorMsg( ex.Message );
			}
		}

		// TCP ACKの設定の削除
		public void DelTCPAckRegistory()
		{
			try
			{
				// Tcpipのサブキーを列挙
				using var tcpKey = Registry.LocalMachine.OpenSubKey( TCPINTKEY, false );
				foreach ( string name in tcpKey.GetSubKeyNames() )
				{
					// 列挙したキーを書き込みモードで開く
					using var rsk = Registry.LocalMachine.OpenSubKey( TCPINTKEY + "\\" + name, true );

                    //TCPAckFrequencyを参照して存在すれば削除
                    foreach (string val in rsk.GetValueNames())
                    {
                        // Unlike the set path, this deletes the value from every interface that
                        // has it, whether or not the interface has an address.
                        if (val == "TcpAckFrequency")
                        {
                            rsk.DeleteValue("TcpAckFrequency");
                        }
                    }        
				}
			}
			catch(Exception ex )
			{
				ErrorMsg( ex.Message );
			}
		}

		public MainWindow()
		{
			this.InitializeComponent();
		}

		// バッチファイルの読み込み
		private void btnLoad_Click( object sender, RoutedEventArgs e )
		{
			// OpenFileDialogのインスタンスを生成
			var ofd = new OpenFileDialog();

			// ファイル選択ダイアログを表示する
			ofd.FileName = "";
			ofd.DefaultExt = "*.TXT";
			
			bool? result = ofd.ShowDialog();

			// キャンセルされたら中止
			if ( result != true ) return;

			// 設定ファイルの読み込み
			ReadCsv( ofd.FileName );

			// 読み込まれていれば全選択、全設定をON
			if ( lstSetting.Items.Count > 0 )
			{
				btnAllSet.IsEnabled = true;
				btnAllReset.IsEnabled = true;
			}
		}

		// 一括設定（無効化）
		private void btnAllSet_Click( object sender, RoutedEventArgs e )
		{
			// 設定オプションがすべて未選択なら警告と処理停止
			if ( lstSetting.SelectedItems.Count == 0 && chkTCPAck.IsChecked == false )
			{
				MessageBox.Show( "設定する項目を選択してください" );
				return;
			}

			// TCP/IP設定
			if ( chkTCPAck.IsChecked == true ) SetTCPAckRegistory();

			// バッチまたはコマンドラインを実行
			if ( lstSetting.SelectedItems.Count > 0 )
			{
				// 一時バッチファイル名を取得し、.batを追加
				string stTmpFile = Path.GetTempFileName();
				// GetTempFileName creates an empty file. Adding ".bat" names a separate file that
				// the shell can run as a batch, which is why both paths are deleted afterwards.
				string stCmdFile = stTmpFile + ".bat";

				// バッチを一時ファイルに記述
				var sw = new StreamWriter( stCmdFile );
				foreach ( ListBoxItem selected in lstSetting.SelectedItems )
				{
					// Each selected item's set command becomes one batch line, in the order of the
					// selection.
					sw.WriteLine( selected.ToolTip.ToString() );
					sw.Flush();
				}
				if ( chkPrompt.IsChecked == true )
				{
					sw.WriteLine( "pause" );
					sw.Flush();
				}
				sw.Close();

				// 一時バッチファイルを実行
				ShellExecute( stCmdFile );

				// 一時バッチファイルを削除
				File.Delete( stCmdFile );
				// These deletes are safe only because ShellExecute waits for the batch to exit
				// first.
				File.Delete( stTmpFile );
			}

			// 再起動確認
			RestartCheck();
		}

		// 一括設定（リセット）
		private void btnAllReset_Click( object sender, RoutedEventArgs e )
		{
			// 設定オプションがすべて未選択なら警告と処理停止
			if ( lstSetting.SelectedItems.Count == 0 && chkTCPAck.IsChecked == false )
			{
				MessageBox.Show( "設定する項目を選択してください" );
				return;
			}

			// TCP/IP設定
			if ( chkTCPAck.IsChecked == true ) DelTCPAckRegistory();

			// バッチまたはコマンドラインを実行
			if ( lstSetting.SelectedItems.Count > 0 )
			{
				//一時バッチファイル名を取得し、.batを追加
				string stTmpFile = Path.GetTempFileName();
				string stCmdFile = stTmpFile + ".bat";

				// バッチを一時ファイルに記述
				var sw = new StreamWriter( stCmdFile );
				foreach ( ListBoxItem selected in lstSetting.SelectedItems )
				{
					// Same flow as the set button, but each batch line comes from the reset
					// command stored in Tag.
					sw.WriteLine( selected.Tag.ToString() );
					sw.Flush();
				}
				if ( chkPrompt.IsChecked == true )
				{
					sw.WriteLine( "pause" );
					sw.Flush();
				}
				sw.Close();

				// 一時バッチファイルを実行
				ShellExecute( stCmdFile );

				// 一時バッチファイルを削除
				File.Delete( stCmdFile );
				File.Delete( stTmpFile );
			}

			// 再起動確認
			RestartCheck();
		}

		//　一時バッチファイルを実行する
		private void ShellExecute(string stCmdFile)
		{
			var p = new Process();
			p.StartInfo.FileName = stCmdFile;
			// Shell execution lets the .bat file run through its file association, and ErrorDialog
			// shows the system dialog if it can't start. WaitForExit blocks the UI until the batch
			// ends.
			p.StartInfo.UseShellExecute = true;
			p.StartInfo.ErrorDialog = true;
			// With no final pause, the console is minimized because nobody needs to read it.
			if ( chkPrompt.IsChecked == false ) p.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
			p.Start();
			p.WaitForExit();
		}

		// 再起動の案内、確認
		private void RestartCheck()
		{	
			if ( chkRestert.IsChecked == true )  
			{
				var p = new Process();
				p.StartInfo.FileName = "Shutdown.exe";
				// "/r /t 0" restarts at once, without waiting and without a further prompt.
				p.StartInfo.Arguments = "/r /t 0";
				p.Start();
			}
			else
			{
				MessageBox.Show( "設定を反映するには再起動を行ってください" );
			}
		}
	}
}
