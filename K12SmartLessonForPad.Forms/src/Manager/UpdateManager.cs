/*
 * Checks an HTTP update service for the latest client build, downloads it in the background and
 * offers to run it. CheckUpgrade and a PCUpdateInfo event with Cmd 1 fetch the service record into
 * mCurrentPlatformUpdateInfo, then publish a StudentPadVersionInfo query whose callback uses
 * IsNeedDownload to decide whether to show FrmUpgrading and start DownloadInstallPackage. Cmd 0
 * publishes the same query with LocalUpdateCallback, which offers an installer already on disk and
 * exits the process. Every download attempt ends by publishing Cmd 0, and isDownLoading blocks a
 * second download meanwhile.
 */
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Processer;
using K12SmartLessonForPad.Forms.SuperSocket;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Manager
{
	public class UpdateManager : BasePageManager, IEventHandler<PCUpdateInfo>
	{
		private PlatformUpdateInfoModel mCurrentPlatformUpdateInfo;

		private bool isDownLoading;

		/// <summary>
		/// Name the finished download is copied to under UploadGlobalFilePath, and the file
		/// IsNeedDownload looks for.
		/// </summary>
		private string apkName = "智慧课堂.exe";

		private static UpdateManager _instance;

		/// <summary>
		/// Created on first access; the private constructor leaves Instance as the only way to get
		/// one.
		/// </summary>
		public static UpdateManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new UpdateManager();
				return _instance;
			}
		}

		private UpdateManager()
		{

		}

		/// <summary>
		/// Stops silently when the service call fails or returns a nonzero code; otherwise stores
		/// the record for IsNeedDownload and the download, then asks for local version data,
		/// answered in ManualRemoteUpdateCallback.
		/// </summary>
		public void CheckUpgrade()
		{
			var result = RequestUpdateInfo();
			if (result == null || result.code != 0)
				return;

			mCurrentPlatformUpdateInfo = result.data;

			StudentPadVersionInfo paramer = new StudentPadVersionInfo
			{
				ControlType = ControlTypes.UpdateSoft,
			};
				
			EventBusManager.Instance.Publish<StudentPadVersionInfo>(
				paramer,
				ManualRemoteUpdateCallback);
		}

		/// <summary>
		/// Unlike RemoteUpdateCallback, tells the user when nothing is downloaded: if the reported
		/// version equals the configured Version it says the app is current, otherwise it publishes
		/// Cmd 0 so LocalUpdateCallback can offer the package on disk.
		/// </summary>
		private void ManualRemoteUpdateCallback(StudentPadVersionInfo studentPadVersionInfo, bool result, Exception ex)
		{
			try
			{
				string remoteCourseId = string.Empty;
				string remoteCourseName = string.Empty;
				int isMandatory = 0;
				if (!IsNeedDownload(studentPadVersionInfo))
				{
					if (result && studentPadVersionInfo != null && studentPadVersionInfo.DicVersion.ContainsKey(ClientTypes.StudentPad))
					{
						var padVersionDetailInfo = studentPadVersionInfo.DicVersion[ClientTypes.StudentPad];
						if (ConfigurationManager.AppSettings["Version"] == padVersionDetailInfo.Version)
						{
							FrmMessageBox.ShowDialog("更新", "当前已经是最新版了", "不需要更新", FrmMessageBox.MessageboxType.OK, false);
							return;
						}

						EventBusManager.Instance.Publish(new PCUpdateInfo(cmd: 0));
                        return;
					}

					FrmMessageBox.ShowDialog("更新", "当前已经是最新版了", "不需要更新", FrmMessageBox.MessageboxType.OK, false);
					return;
				}

				if (studentPadVersionInfo != null && studentPadVersionInfo.DicVersion.ContainsKey(ClientTypes.StudentPad))
				{
					var padVersionDetailInfo = studentPadVersionInfo.DicVersion[ClientTypes.StudentPad];
					remoteCourseId = padVersionDetailInfo.course_id;
					remoteCourseName = padVersionDetailInfo.course_name;
					// Writes the service's mandatory flag into the detail object carried by the
					// event.
					padVersionDetailInfo.mandatory = mCurrentPlatformUpdateInfo.mandatory;
				}

				var upgradingForm = new FrmUpgrading();
				upgradingForm.Show();
				DownloadInstallPackage(apkName, remoteCourseId, remoteCourseName, isMandatory);
			}
			catch (Exception ex2)
			{
				LoggerManager.LogInstance.Error(GetType().Name + ":ManualRemoteUpdateCallback", ex2);
			}
		}

		/// <summary>
		/// Cmd 0 looks for an already downloaded installer; Cmd 1 queries the service and downloads
		/// without messages when needed; any other value does nothing. The event is returned
		/// unchanged in every case.
		/// </summary>
		public PCUpdateInfo EventHandle(PCUpdateInfo evt)
		{
			try
			{
				if (evt.Cmd == 0)
				{
					StudentPadVersionInfo paramer = new StudentPadVersionInfo()
					{
						ControlType = ControlTypes.UpdateSoft,
                        IsShowUpdate = evt.IsShow
                    };
					EventBusManager.Instance.Publish<StudentPadVersionInfo>(paramer, LocalUpdateCallback);
				}
				else if (evt.Cmd == 1)
				{
					try
					{
						var result = RequestUpdateInfo();
						if (result == null || result.code != 0)
							return evt;

						mCurrentPlatformUpdateInfo = result.data;
						StudentPadVersionInfo paramer = new StudentPadVersionInfo()
						{
							ControlType = ControlTypes.UpdateSoft,
						};

						EventBusManager.Instance.Publish<StudentPadVersionInfo>(paramer, RemoteUpdateCallback);
					}
					catch (Exception ex2)
					{
						LoggerManager.LogInstance.Error(ex2);
						return evt;
					}
				}
			}
			catch (Exception ex)
			{
				LoggerManager.LogInstance.Error(GetType().Name + ":PCUpdateInfo", ex);
			}
			return evt;
		}

		private void LocalUpdateCallback(StudentPadVersionInfo studentPadVersionInfo, bool result, Exception ex)
		{
			try
			{
				if (result && studentPadVersionInfo != null && studentPadVersionInfo.DicVersion.ContainsKey(ClientTypes.StudentPad))
				{
					var detailInfo = studentPadVersionInfo.DicVersion[ClientTypes.StudentPad];
					var version = ConfigurationManager.AppSettings["Version"];
					// While a teacher is logged in, the prompt is suppressed unless the event
					// asked for it.
					if (K12SessionFactory.IsTeacherLogined && !studentPadVersionInfo.IsShowUpdate)
						return;
					// Any difference in the version string counts as an update; no ordering is
					// compared.
					if (version != detailInfo.Version)
					{
						var installPath = Path.Combine(K12FilePathConstants.UploadGlobalFilePath, detailInfo.ApkName);
						if (!File.Exists(installPath))
							return;

						// Dialogs go through _mainContext because this path can start from the
						// download task's thread.
						_mainContext.Invoke(new Action(() =>
						{
							string description = detailInfo.description;
							// The fetched service description wins over the locally stored one;
							// blank text falls back to a default notice.
							if (mCurrentPlatformUpdateInfo != null)
								description = mCurrentPlatformUpdateInfo.description;

							if (string.IsNullOrWhiteSpace(description))
								description = "软件将会关闭";
							// A nonzero mandatory flag gives no choice: once the dialog closes the
							// installer starts and the process exits.
							if (detailInfo.mandatory != 0)
							{
								FrmUpdate.ShowDialog("更新", "当前版本必须升级", description, FrmUpdate.MessageboxType.Force);
								Process.Start(installPath);
								Environment.Exit(0);
								return;
							}

							if (FrmUpdate.ShowDialog("更新", "监测到有新版本,是否更新?", description, FrmUpdate.MessageboxType.Optional) == DialogResult.OK)
							{
								Process.Start(installPath);
								Environment.Exit(0);
							}
						}));
					}
				}
			}
			catch (Exception ex2)
			{
				LoggerManager.LogInstance.Error(GetType().Name + ":LocalUpdateCallback", ex2);
			}
		}

		/// <summary>
		/// Used by Cmd 1: returns without a message when IsNeedDownload says no, and also copies
		/// the service description into the detail object before downloading.
		/// </summary>
		private void RemoteUpdateCallback(StudentPadVersionInfo studentPadVersionInfo, bool result, Exception ex)
		{
			try
			{
				string remoteCourseId = string.Empty;
				string remoteCourseName = string.Empty;
				int isMandatory = 0;
				if (!IsNeedDownload(studentPadVersionInfo))
				{
					return;
				}

				if (studentPadVersionInfo != null && studentPadVersionInfo.DicVersion.ContainsKey(ClientTypes.StudentPad))
				{
					var padVersionDetailInfo = studentPadVersionInfo.DicVersion[ClientTypes.StudentPad];
					remoteCourseId = padVersionDetailInfo.course_id;
					remoteCourseName = padVersionDetailInfo.course_name;
					padVersionDetailInfo.mandatory = mCurrentPlatformUpdateInfo.mandatory;
					padVersionDetailInfo.description = mCurrentPlatformUpdateInfo.description;
				}

				var upgradingForm = new FrmUpgrading();
				upgradingForm.Show();
				DownloadInstallPackage(apkName, remoteCourseId, remoteCourseName, isMandatory);
			}
			catch (Exception ex2)
			{
				LoggerManager.LogInstance.Error(GetType().Name + ":LocalUpdateCallback", ex2);
			}
		}

		/// <summary>
		/// False with no service record or while a download runs. With no local info, true only
		/// when the service number exceeds Version parsed as an int (0 if unparsable): Version 12,
		/// number 13 gives true. With local info, false only when its version string equals the
		/// number and the package file exists.
		/// </summary>
		private bool IsNeedDownload(StudentPadVersionInfo studentPadVersionInfo)
		{
			var version = ConfigurationManager.AppSettings["Version"];
			int iversion = 0;
			int.TryParse(version, out iversion);

			if (mCurrentPlatformUpdateInfo == null)
				return false;

			if (isDownLoading)
				return false;

			if (studentPadVersionInfo == null && mCurrentPlatformUpdateInfo.number <= iversion)
			{
				return false;
			}

			if (studentPadVersionInfo != null && studentPadVersionInfo.DicVersion.ContainsKey(ClientTypes.StudentPad))
			{
				var detailInfo = studentPadVersionInfo.DicVersion[ClientTypes.StudentPad];
				var installPath = Path.Combine(K12FilePathConstants.UploadGlobalFilePath, apkName);
				if (detailInfo.Version == mCurrentPlatformUpdateInfo.number.ToString())
				{
					bool isExist = File.Exists(installPath);
					if (isExist)
						return false;
				}
					
			}

			return true;
		}

		/// <summary>
		/// Returns at once; a task streams the download URL into a temporary file in 1 KB reads,
		/// publishing progress after each read, and publishes an UpdateAPK record only when the
		/// byte count fits a known ContentLength.
		/// </summary>
		private void DownloadInstallPackage(string apkName, string courseId, string courseName, int mandatory)
		{
			Task.Factory.StartNew(() =>
			{
				var tmpFilename = "智慧课堂.tmp";
				var filePath = Path.Combine(K12FilePathConstants.UploadGlobalFilePath, tmpFilename);
				if (File.Exists(filePath))
					File.Delete(filePath);
				isDownLoading = true;
				FileStream fs = new FileStream(filePath, FileMode.Create);
				bool downloadCompleted = false;
				try
				{
					var httpWebReqest = HttpWebRequest.Create(mCurrentPlatformUpdateInfo.download) as HttpWebRequest; 
					var httpWebResponse = httpWebReqest.GetResponse() as HttpWebResponse;
					var stram = httpWebResponse.GetResponseStream();
					byte[] buffer = new byte[1024];

					int readCount = stram.Read(buffer, 0, buffer.Length);
					long currentCount = readCount;
					while (readCount > 0)
					{
						fs.Write(buffer, 0, readCount);
						readCount = stram.Read(buffer, 0, buffer.Length);
						currentCount += readCount;
						EventBusManager.Instance.Publish(new PCUpdateProgressInfo(httpWebResponse.ContentLength, currentCount));
					}
					// ContentLength is -1 when the server sends none, and that is accepted; with
					// ContentLength 5000 and 4096 bytes read it returns with downloadCompleted
					// false, so nothing is copied.
					if (httpWebResponse.ContentLength >= 0 && currentCount != httpWebResponse.ContentLength)
						return;
					downloadCompleted = true;

					StudentPadVersionInfo paramer = new StudentPadVersionInfo()
					{
						ClientType = (int)ClientTypes.StudentPad,
						ControlType = ControlTypes.UpdateAPK,
					};

					paramer.DicVersion[ClientTypes.StudentPad] = new PadVersionDetailInfo()
					{
						ApkName = apkName,
						Version = mCurrentPlatformUpdateInfo.number.ToString(),
						course_id = courseId,
						course_name = courseName,
						mandatory = mCurrentPlatformUpdateInfo.mandatory,
						description = mCurrentPlatformUpdateInfo.description
					};
					EventBusManager.Instance.Publish<StudentPadVersionInfo>(paramer);
				}
				catch (Exception)
				{
					return;
				}
				finally
				{
					// Runs on success, short read and exception alike: the temp file replaces the
					// package only after a complete download, then isDownLoading is cleared and
					// Cmd 0 is published.
					fs.Close();
					if (downloadCompleted && File.Exists(filePath))
					{
						var destPath = Path.Combine(K12FilePathConstants.UploadGlobalFilePath, apkName);
						File.Copy(filePath, destPath, true);
						File.Delete(filePath);
					}
					isDownLoading = false;
					EventBusManager.Instance.Publish(new PCUpdateInfo(cmd: 0));
				}
			});
		}

		/// <summary>
		/// Synchronous GET on the calling thread; any network or JSON failure yields null, which
		/// callers treat like a nonzero code.
		/// </summary>
		private PlatformInfoModel<PlatformUpdateInfoModel> RequestUpdateInfo()
		{
			try
			{
				// The update service is the appSettings key UpdateServiceAddress, on this machine when unset.
				HttpWebRequest http = (HttpWebRequest)HttpWebRequest.Create($"{(ConfigurationManager.AppSettings["UpdateServiceAddress"] ?? "http://127.0.0.1:8087").TrimEnd('/')}/v1/general/version_last?id=16&beta={CacheStatus.Beta}");
				http.Method = "GET";
				http.ContentType = "application/x-www-form-urlencoded";

				using (var response = http.GetResponse())
				using (var reader = new StreamReader(response.GetResponseStream()))
				{
					var jsonResult = reader.ReadToEnd();
					return JsonConvert.DeserializeObject<PlatformInfoModel<PlatformUpdateInfoModel>>(jsonResult);
				}
			}
			catch (Exception)
			{
				return null;

			}
		}
	}
}
