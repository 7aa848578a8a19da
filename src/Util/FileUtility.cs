/*
 * Helpers for the tool's file work: listing ready removable drives with a small icon each, and
 * creating, deleting and recursively copying directories and files. RemoveReadonlyAttribute clears
 * read-only flags through a tree so DeleteDirectory can remove it. The delete and attribute
 * helpers swallow exceptions, and MakeDirectory reports them as false. GetWindowsFileName and
 * CopyDirectory let exceptions reach the caller.
 */
using CommonUtility;
using FlashAirSetupTool.Log;
using System;
using System.Collections.Generic;
using System.IO;

namespace FlashAirSetupTool.Util
{
	class FileUtility
	{
		/// <summary>
		/// 2 × 1024 × 1024 × 1024 = 2,147,483,648 bytes; the long literals keep the multiplication
		/// from overflowing int. MAX_SIZE_STRING is the display form of this value.
		/// </summary>
		public const long MAX_SIZE = 2 * 1024L * 1024L * 1024L;
		public const string MAX_SIZE_STRING = "2GB";

		public static List<DriveData> GetDriveList()
		{
			List<DriveData> list = new List<DriveData>();

			System.Collections.Generic.IEnumerable<string> logicalDrives = System.IO.Directory.GetLogicalDrives();
			foreach (string it in logicalDrives)
			{
				// Each drive has its own try, so a drive that throws is logged and skipped without
				// stopping the rest of the list.
				try
				{
					System.IO.DriveInfo logicalDrive = new System.IO.DriveInfo(it);

					DeveloperLogger.Debug(String.Format("{0} :driveInfo.DriveType={1} IsReady={2}", it, logicalDrive.DriveType, logicalDrive.IsReady));

					if (logicalDrive.DriveType == System.IO.DriveType.Removable)
					{
						//リムーバブルなドライブなら
						try
						{
							// IsReady is false for a removable drive with no media, so empty
							// readers are left out of the list.
							if (logicalDrive.IsReady)
							{
								list.Add(new DriveData(logicalDrive.Name, SystemUtil.GetThumbnail(it, SystemUtil.ICON_SIZE.SMALL)));
							}
						}
						catch (Exception e)
						{
							DeveloperLogger.Info($"fail to add. drive={it}");
							DeveloperLogger.ErrorException("", e);
						}
					}
				}
				catch (Exception e)
				{
					DeveloperLogger.ErrorException("", e);
				}
			}
			return list;
		}

		//
		//	フォルダ作成
		//
		//  作成できるか非更新で存在していればTRUE
		//
		public static bool MakeDirectory(string dir)
		{
			bool ret = true;
			try
			{
				System.IO.DirectoryInfo dirInfo;
				dirInfo = new System.IO.DirectoryInfo(dir);
				if (dirInfo.Exists == false)
				{
					// Create also makes any missing parent directories.
					dirInfo.Create();
				}
			}
			catch
			{
				ret = false;
			}
			return ret;
		}

		//
		//	ディレクトリ削除
		//
		public static void DeleteDirectory(string dir)
		{
			try
			{
				System.IO.DirectoryInfo dirInfo;
				dirInfo = new System.IO.DirectoryInfo(dir);
				if (dirInfo.Exists == true)
				{
					// Read-only entries are cleared first because a recursive delete fails on
					// them. Any error is ignored and may leave the directory partly or wholly in
					// place.
					RemoveReadonlyAttribute(dirInfo);
					dirInfo.Delete(true);
				}
			}
			catch (Exception)
			{
			}
		}

		//
		//	ファイル削除
		//
		public static void DeleteFile(string file)
		{
			try
			{
				System.IO.FileInfo fileInfo;
				fileInfo = new System.IO.FileInfo(file);
				if (fileInfo.Exists == true)
				{
					fileInfo.Delete();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// 指定したディレクトリ以下の読み取り専用属性を削除
		/// </summary>
		/// <param name="dirInfo"></param>
		public static void RemoveReadonlyAttribute(System.IO.DirectoryInfo dirInfo)
		{
			try
			{
				//基のディレクトリの属性を削除
				if ((dirInfo.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
				{
					// Setting Normal replaces every attribute, so hidden or system flags are
					// cleared as well.
					dirInfo.Attributes = System.IO.FileAttributes.Normal;
				}

				//基のディレクトリにあるファイルの属性を削除
				foreach (System.IO.FileInfo fileInfo in dirInfo.GetFiles())
				{
					if ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
					{
						fileInfo.Attributes = System.IO.FileAttributes.Normal;
					}
				}

				//再帰
				foreach (System.IO.DirectoryInfo info in dirInfo.GetDirectories())
				{
					// Each level catches its own errors, so a failing subdirectory stops only its
					// own part of the walk.
					RemoveReadonlyAttribute(info);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// ファイル名に使えない文字を削除する
		/// </summary>
		/// <param name="fileName">名称</param>
		/// <returns></returns>
		public static string GetWindowsFileName(string fileName)
		{
			// Each invalid character is removed rather than replaced, so "a:b?.txt" becomes
			// "ab.txt". A null name throws.
			char[] pattern = System.IO.Path.GetInvalidFileNameChars();
			foreach (char chr in pattern)
			{
				fileName = fileName.Replace(chr.ToString(), "");

			}
			return fileName;
		}

		/// <summary>
		/// ディレクトリコピー
		/// </summary>
		/// <param name="sourcePath"></param>
		/// <param name="destinationPath"></param>
		public static void CopyDirectory(string sourcePath, string destinationPath)
		{
			System.IO.DirectoryInfo sourceDirectory = new System.IO.DirectoryInfo(sourcePath);
			System.IO.DirectoryInfo destinationDirectory = new System.IO.DirectoryInfo(destinationPath);

			//コピー先のディレクトリがなければ作成する
			if (destinationDirectory.Exists == false)
			{
				destinationDirectory.Create();
				// Attributes are copied only when the target is newly created; an existing target
				// keeps its own.
				destinationDirectory.Attributes = sourceDirectory.Attributes;
			}

			//ファイルのコピー
			foreach (System.IO.FileInfo fileInfo in sourceDirectory.GetFiles())
			{
				// Files of the same name already in the target are overwritten.
				fileInfo.CopyTo(System.IO.Path.Combine(destinationDirectory.FullName,
					fileInfo.Name), true);
			}

			//ディレクトリのコピー（再帰を使用）
			foreach (System.IO.DirectoryInfo directoryInfo in sourceDirectory.GetDirectories())
			{
				CopyDirectory(directoryInfo.FullName, System.IO.Path.Combine(destinationDirectory.FullName, directoryInfo.Name));
			}
		}

		//   end of CopyDirectory.
	}
}
