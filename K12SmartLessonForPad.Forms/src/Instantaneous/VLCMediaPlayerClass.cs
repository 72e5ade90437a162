/*
 * Wraps the native libvlc library through P/Invoke so a WinForms window can host media playback.
 * Every method is static and passes native handles as raw IntPtr values. The expected order is
 * Create_Media_Instance, then Create_MediaPlayer bound to a window handle, then Local_Media_Play
 * or NetWork_Media_Play, then control calls (pause, seek, volume, snapshot, stats), and finally
 * Release_MediaPlayer followed by Release_Media_Instance. The two StrToIntPtr overloads copy
 * strings into unmanaged memory before they reach libvlc. Most methods catch exceptions and report
 * failure as IntPtr.Zero, false, 0 or -1.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.IO;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.Instantaneous
{
    public class VLCMediaPlayerClass
    {
        /// <summary>
        /// ByValArray marshals this as 11 consecutive pointer slots. Copying it to unmanaged memory
        /// therefore yields a C-style char* array usable as argv, and any slot not filled stays
        /// null.
        /// </summary>
        internal struct PointerToArrayOfPointerHelper
        {
            // up to 11 strings
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public IntPtr[] pointers;
        }

        /// <summary>
        /// Length in seconds, written by both play methods and returned by Duration(). It is shared
        /// by all players, so it reflects whichever media was parsed most recently.
        /// </summary>
        private static double duration;
        private static string pluginPath = AppDomain.CurrentDomain.BaseDirectory + "\\plugins\\";
        private static string plugin_arg = "--plugin-path=" + pluginPath;
        /// <summary>
        /// Passed to libvlc_new as its argv. Five entries fit in the 11-slot helper; more than 11
        /// would make StrToIntPtr return IntPtr.Zero.
        /// </summary>
        private static string[] arguments = { "-I", "dummy", "--ignore-config", "--video-title", plugin_arg };
        /// <summary>
        /// 进入一个VLC多媒体的实例进程
        /// </summary>
        /// <returns>成功则返回对象的句柄指针</returns>
        public static IntPtr Create_Media_Instance()
        {
            IntPtr libvlc_instance = IntPtr.Zero;
            IntPtr args = IntPtr.Zero;
            try
            {
                if (arguments.Length == 0 || arguments == null)
                {
                    return IntPtr.Zero;
                }
                args = VLCMediaPlayerClass.StrToIntPtr(arguments);
                if (args == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                // argc is the array length, so libvlc reads only the filled slots of the pointer
                // block.
                libvlc_instance = VLCMediaPlayerClass.SafeNativeMethods.libvlc_new(arguments.Length, args);
                if (libvlc_instance == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                // The caller owns this handle and frees it with Release_Media_Instance once the
                // players made from it have been released.
                return libvlc_instance;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// 释放实例进程
        /// </summary>
        /// <param name="libvlc_instance">被释放的对象实例句柄</param>
        public static void Release_Media_Instance(IntPtr libvlc_instance)
        {
            try
            {
                // A zero handle is skipped, so passing the result of a failed create does nothing.
                if (libvlc_instance != IntPtr.Zero)
                {
                    VLCMediaPlayerClass.SafeNativeMethods.libvlc_release(libvlc_instance);
                }

                libvlc_instance = IntPtr.Zero;

            }
            catch (Exception)
            {
                libvlc_instance = IntPtr.Zero;
            }

        }
        /// <summary>
        /// 获取媒体实例
        /// </summary>
        /// <param name="libvlc_instance">VLC实例句柄</param>
        /// <param name="handle">播放媒体的句柄</param>
        /// <returns>成功则返回创建的媒体实例句柄</returns>
        public static IntPtr Create_MediaPlayer(IntPtr libvlc_instance, IntPtr handle)
        {

            IntPtr libvlc_media_player = IntPtr.Zero;
            try
            {
                // Both the instance and the target window are required; the window is where the
                // video will be drawn.
                if (libvlc_instance == IntPtr.Zero || handle == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }

                libvlc_media_player = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_new(libvlc_instance);
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                // Binds video output to the given window; the handle is narrowed to int to match
                // the native declaration.
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_set_hwnd(libvlc_media_player, (int)handle);

                // The caller owns the player and frees it with Release_MediaPlayer.
                return libvlc_media_player;
            }
            catch
            {
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_release(libvlc_media_player);
                return IntPtr.Zero;
            }

        }
        /// <summary>
        /// 释放一个媒体实例
        /// </summary>
        /// <param name="libvlc_media_player">释放的媒体句柄</param>
        public static void Release_MediaPlayer(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player != IntPtr.Zero)
                {
                    // Playback is stopped first so the player is idle when its handle is released.
                    if (VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_is_playing(libvlc_media_player))
                    {
                        VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_stop(libvlc_media_player);
                    }
                    VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_release(libvlc_media_player);
                }

                libvlc_media_player = IntPtr.Zero;
            }
            catch (Exception)
            {
                libvlc_media_player = IntPtr.Zero;
            }
        }
        /// <summary>
        /// 播放网络指定媒体文件
        /// </summary>
        /// <param name="libvlc_instance"></param>
        /// <param name="libvlc_media_player"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool NetWork_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string url)
        {
            IntPtr locationppointer = IntPtr.Zero;
            IntPtr libvlc_media_inst = IntPtr.Zero;
            try
            {
                // Only null is checked here. An empty string passes and is then rejected by
                // StrToIntPtr, which returns IntPtr.Zero for it.
                if (url == null || libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // The URL is handed over as NUL-terminated UTF-8 in unmanaged memory.
                locationppointer = VLCMediaPlayerClass.StrToIntPtr(url);
                if (locationppointer == IntPtr.Zero)
                {
                    return false;
                }
                // Creates media from a location URL, whereas Local_Media_Play uses a file system
                // path.
                libvlc_media_inst = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_new_location(libvlc_instance, locationppointer);
                if (libvlc_media_inst == IntPtr.Zero)
                {
                    return false;
                }
                // Parsing first lets libvlc_media_get_duration report the length. Its milliseconds
                // are divided by 1000, so 90500 ms becomes 90.5 seconds in the shared duration
                // field.
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_parse(libvlc_media_inst);
                duration = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_get_duration(libvlc_media_inst) / 1000.0;
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_set_media(libvlc_media_player, libvlc_media_inst);
                // The player keeps its own reference after set_media, so this handle is released
                // right away. It is then zeroed so the catch block cannot release it a second
                // time.
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_release(libvlc_media_inst);
                libvlc_media_inst = IntPtr.Zero;
                // libvlc_media_player_play returns 0 on success and -1 on error.
                if (VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_play(libvlc_media_player) != 0)
                {
                    return false;
                }
                // After a successful start, the calling thread waits 200 ms before the method
                // returns.
                System.Threading.Thread.Sleep(200);
                return true;

            }
            catch (Exception)
            {
                if (libvlc_media_inst != IntPtr.Zero)
                {
                    VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_release(libvlc_media_inst);
                }
                libvlc_media_inst = IntPtr.Zero;
                return false;
            }
        }
        /// <summary>
        /// 播放本地媒体文件
        /// </summary>
        /// <param name="libvlc_instance"></param>
        /// <param name="libvlc_media_player"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool Local_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string path)
        {
            IntPtr pathpointer = IntPtr.Zero;
            IntPtr libvlc_media_inst = IntPtr.Zero;
            try
            {
                // Unlike the network variant, an empty path is rejected here directly.
                if (libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero || string.IsNullOrEmpty(path))
                {
                    return false;
                }
                pathpointer = VLCMediaPlayerClass.StrToIntPtr(path);
                if (pathpointer == IntPtr.Zero)
                {
                    return false;
                }
                // Same sequence as NetWork_Media_Play, but builds the media from a local file path
                // and returns without the 200 ms wait.
                libvlc_media_inst = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_new_path(libvlc_instance, pathpointer);
                if (libvlc_media_inst == IntPtr.Zero)
                {
                    return false;
                }
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_parse(libvlc_media_inst);
                duration = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_get_duration(libvlc_media_inst) / 1000.0;
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_set_media(libvlc_media_player, libvlc_media_inst);
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_release(libvlc_media_inst);
                libvlc_media_inst = IntPtr.Zero;
                if (VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_play(libvlc_media_player) != 0)
                {
                    return false;
                }
                return true;

            }
            catch (Exception)
            {
                if (libvlc_media_inst != IntPtr.Zero)
                {
                    VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_release(libvlc_media_inst);
                }
                libvlc_media_inst = IntPtr.Zero;
                return false;
            }
        }
        /// <summary>
        /// 获取当前加载视频总播放时间
        /// </summary>
        /// <returns></returns>
        public static double Duration()
        {
            // Value from the last parse done by either play method; 0 before any media has been
            // opened.
            return duration;
        }
        /// <summary>
        /// 暂停媒体
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static bool MediaPlayer_Pause(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // Pause is requested only when libvlc reports that the current media can pause;
                // otherwise the method returns false.
                if (VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_can_pause(libvlc_media_player))
                {
                    // libvlc_media_player_pause toggles between paused and playing, which is why
                    // MediaPlayer_Restore can reuse this method.
                    VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_pause(libvlc_media_player);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 恢复媒体
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static bool MediaPlayer_Restore(IntPtr libvlc_media_player)
        {
            //实际上就是调用暂停方法
            return VLCMediaPlayerClass.MediaPlayer_Pause(libvlc_media_player);
        }
        /// <summary>
        /// 停止媒体
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static bool MediaPlayer_Stop(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_stop(libvlc_media_player);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 快进
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static bool MediaPlayer_FastForward(IntPtr libvlc_media_player)
        {
            // The default step is 30 seconds.
            return VLCMediaPlayerClass.MediaPlayer_FastForward(libvlc_media_player, 30);
        }
        /// <summary>
        /// A byte limits one jump to 0..255 seconds.
        /// </summary>
        public static bool MediaPlayer_FastForward(IntPtr libvlc_media_player, byte fastForwardSecond)
        {
            double playerTime = 0;
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                if (VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_is_seekable(libvlc_media_player))
                {
                    // get_time is in milliseconds. It is converted to seconds, the step is added,
                    // and the result is scaled back, so 42000 ms plus 30 s sets 72000 ms.
                    playerTime = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_get_time(libvlc_media_player) / 1000.0;
                    if (playerTime == -1)
                    {
                        return false;
                    }
                    VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_set_time(libvlc_media_player, (long)((playerTime + fastForwardSecond) * 1000));
                    return true;
                }
                return false;
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// 快退
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static bool MediaPlayer_Rewind(IntPtr libvlc_media_player)
        {
            return VLCMediaPlayerClass.MediaPlayer_Rewind(libvlc_media_player, 30);
        }
        public static bool MediaPlayer_Rewind(IntPtr libvlc_media_player, byte rewindSecond)
        {
            double playerTime = 0;
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                if (VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_is_seekable(libvlc_media_player))
                {
                    playerTime = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_get_time(libvlc_media_player) / 1000.0;
                    if (playerTime == -1)
                    {
                        return false;
                    }
                    // Stepping back past the start clamps to 1 ms. At 12.5 s, a 30 s rewind lands
                    // at 1 ms; at 100 s it lands at 70000 ms.
                    if (playerTime - rewindSecond < 0.0)
                    {
                        VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_set_time(libvlc_media_player, 1L);
                    }
                    else
                    {
                        VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_set_time(libvlc_media_player, (long)((playerTime - rewindSecond) * 1000));
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// time is an absolute position in milliseconds, passed straight to
        /// libvlc_media_player_set_time and applied only when the media is seekable.
        /// </summary>
        public static bool MediaPlayer_Locate(IntPtr libvlc_media_player, long time)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                if (VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_is_seekable(libvlc_media_player))
                {
                    VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_set_time(libvlc_media_player, time);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// 获取当前加载多媒体的总时间
        /// </summary>
        /// <param name="libvlc_instance"></param>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static double GetMediaDuration(IntPtr libvlc_instance, IntPtr libvlc_media_player)
        {
            double single_media_duration = 0;

            try
            {
                // -1 means there is no instance, no player, no attached media, or an exception
                // occurred (which is also logged). Otherwise the result is in seconds.
                if ((libvlc_instance != IntPtr.Zero) && (libvlc_media_player != IntPtr.Zero))
                {
                    // Reads the media currently attached to this player, not the shared duration
                    // field, so the result is per player.
                    IntPtr single_media_playerpointer = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_get_media(libvlc_media_player);
                    if (single_media_playerpointer == IntPtr.Zero)
                    {
                        single_media_duration = -1;
                    }
                    else
                    {
                        // The media is parsed before its duration is read.
                        VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_parse(single_media_playerpointer);
                        single_media_duration = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_get_duration(single_media_playerpointer) / 1000.0;
                    }

                }
                else
                {
                    single_media_duration = -1;
                }

            }
            catch (Exception ex)
            {
                single_media_duration = -1;
                LoggerManager.LogInstance.Error(ex);
            }

            return single_media_duration;
        }
        /// <summary>
        /// 设置获取音量
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public static bool MediaPlayer_Volume(IntPtr libvlc_media_player, int volume)
        {
            // Clamped to 0..100, so 150 becomes 100 and -5 becomes 0. Unlike most methods here,
            // this one has no try/catch.
            if (volume < 0)
                volume = 0;
            if (volume > 100)
            {
                volume = 100;
            }
            if (libvlc_media_player != IntPtr.Zero)
            {
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_audio_set_volume(libvlc_media_player, volume);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断当前媒体是否为播放中
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static bool MediaPlayer_IsPlaying(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                return VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_is_playing(libvlc_media_player);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool TakeSnapShot(IntPtr libvlc_media_player, string path, string name)
        {

            try
            {
                string imagepath = null;
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // The folder is created on demand so libvlc has somewhere to write the file.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                imagepath = path + "\\" + name;
                // Uses video output 0, and width and height 0, which make libvlc keep the source
                // size. The appended "\0" terminates the string for the native side. A return of 0
                // means success.
                int i = VLCMediaPlayerClass.SafeNativeMethods.libvlc_video_take_snapshot(libvlc_media_player, 0, (imagepath + "\0").ToCharArray(), 0, 0);
                if (i == 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取媒体信息
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        public static bool GetMedia(IntPtr libvlc_media_player)
        {
            IntPtr libvlcmedia = IntPtr.Zero;

            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // True only when the player currently has media attached; nothing else about the
                // media is read.
                libvlcmedia = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_get_media(libvlc_media_player);
                if (libvlcmedia == IntPtr.Zero || libvlcmedia == IntPtr.Zero)
                {
                    return false;
                }

                return true;


            }
            catch (Exception)
            {
                return false;
            }
        }
        public static int GetDisplayedPictures(IntPtr libvlc_media_player)
        {

            IntPtr libvlcmedia = IntPtr.Zero;
            VLCMediaPlayerClass.libvlc_media_stats_t lib_vlc_media_state = new VLCMediaPlayerClass.libvlc_media_stats_t();
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return 0;
                }
                libvlcmedia = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_player_get_media(libvlc_media_player);
                if (libvlcmedia == IntPtr.Zero || libvlcmedia == IntPtr.Zero)
                {
                    return 0;
                }
                // libvlc_media_get_stats returns 1 when statistics are available, and then the
                // count of displayed video frames is returned; otherwise the result is 0.
                int ret = VLCMediaPlayerClass.SafeNativeMethods.libvlc_media_get_stats(libvlcmedia, ref lib_vlc_media_state);
                if (ret == 1)
                {
                    return lib_vlc_media_state.i_displayed_pictures;
                }
                return 0;

            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static bool SetFullScreen(IntPtr libvlc_media_player, int isFullScreen)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // isFullScreen is passed through as an int flag. False is returned only for a zero
                // handle or an exception.
                VLCMediaPlayerClass.SafeNativeMethods.libvlc_set_fullscreen(libvlc_media_player, isFullScreen);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Builds the argv block for libvlc_new. Each string gets its own ANSI allocation, and the
        /// helper's 11 pointers are copied into one further allocation, whose address is returned.
        /// </summary>
        public static IntPtr StrToIntPtr(string[] args)
        {
            try
            {
                IntPtr intptr = IntPtr.Zero;
                VLCMediaPlayerClass.PointerToArrayOfPointerHelper helper = new VLCMediaPlayerClass.PointerToArrayOfPointerHelper();
                // Fixed at 11 to match SizeConst. More than 11 args throw
                // IndexOutOfRangeException, which the catch turns into IntPtr.Zero.
                helper.pointers = new IntPtr[11];//设置命令行长度
                for (int i = 0; i < args.Length; i++)
                {
                    helper.pointers[i] = Marshal.StringToHGlobalAnsi(args[i]);
                }
                intptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VLCMediaPlayerClass.PointerToArrayOfPointerHelper)));
                Marshal.StructureToPtr(helper, intptr, false);
                return intptr;
            }
            catch (Exception)
            {
            }
            return IntPtr.Zero;
        }
        private static IntPtr StrToIntPtr(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return IntPtr.Zero;
                }
                IntPtr ret = IntPtr.Zero;
                // One extra byte holds the terminating NUL, so "a.mp4" is 5 UTF-8 bytes and gets a
                // 6-byte block.
                byte[] argsByte = Encoding.UTF8.GetBytes(url);
                ret = Marshal.AllocHGlobal(argsByte.Length + 1);
                Marshal.Copy(argsByte, 0, ret, argsByte.Length);
                Marshal.WriteByte(ret, argsByte.Length, 0);
                return ret;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Raw libvlc entry points, all Cdecl, with ExactSpelling so each name is looked up exactly
        /// as written. Handles are plain IntPtr, so the compiler cannot catch a media handle passed
        /// where a player handle is expected.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        internal static class SafeNativeMethods
        {

            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_new")]
            internal static extern IntPtr libvlc_new(int argc, IntPtr argv);


            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_release")]
            internal static extern void libvlc_release(IntPtr libvlc_instance);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_get_version")]
            internal static extern string libvlc_get_version();

            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_new_location")]
            internal static extern IntPtr libvlc_media_new_location(IntPtr libvlc_instance, IntPtr path);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_new_path")]
            internal static extern IntPtr libvlc_media_new_path(IntPtr libvlc_instance, IntPtr path);

            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_release")]
            internal static extern void libvlc_media_release(IntPtr libvlc_media_inst);

            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_new")]
            internal static extern IntPtr libvlc_media_player_new(IntPtr libvlc_instance);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_new_from_media")]
            internal static extern IntPtr libvlc_media_player_new_from_media(IntPtr libvlc_media);

            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_release")]
            internal static extern void libvlc_media_player_release(IntPtr libvlc_mediaplayer);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_set_media")]
            internal static extern void libvlc_media_player_set_media(IntPtr libvlc_media_player, IntPtr libvlc_media);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_set_hwnd")]
            internal static extern void libvlc_media_player_set_hwnd(IntPtr libvlc_mediaplayer, int drawable);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_play")]
            internal static extern int libvlc_media_player_play(IntPtr libvlc_mediaplayer);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_pause")]
            internal static extern void libvlc_media_player_pause(IntPtr libvlc_mediaplayer);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_stop")]
            internal static extern void libvlc_media_player_stop(IntPtr libvlc_mediaplayer);

            [DllImport("libvlc", EntryPoint = "libvlc_media_parse", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
            internal static extern void libvlc_media_parse(IntPtr libvlc_media);

            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_get_duration")]
            internal static extern long libvlc_media_get_duration(IntPtr libvlc_media);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_get_time")]
            internal static extern long libvlc_media_player_get_time(IntPtr libvlc_mediaplayer);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_set_time")]
            internal static extern void libvlc_media_player_set_time(IntPtr libvlc_mediaplayer, long time);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_audio_get_volume")]
            internal static extern int libvlc_audio_get_volume(IntPtr libvlc_media_player);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_audio_set_volume")]
            internal static extern void libvlc_audio_set_volume(IntPtr libvlc_media_player, int volume);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_set_fullscreen")]
            internal static extern void libvlc_set_fullscreen(IntPtr libvlc_media_player, int isFullScreen);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_get_fullscreen")]
            internal static extern int libvlc_get_fullscreen(IntPtr libvlc_media_player);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_toggle_fullscreen")]
            internal static extern void libvlc_toggle_fullscreen(IntPtr libvlc_media_player);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_is_playing")]
            internal static extern bool libvlc_media_player_is_playing(IntPtr libvlc_media_player);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_is_seekable")]
            internal static extern bool libvlc_media_player_is_seekable(IntPtr libvlc_media_player);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_can_pause")]
            internal static extern bool libvlc_media_player_can_pause(IntPtr libvlc_media_player);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_will_play")]
            internal static extern int libvlc_media_player_will_play(IntPtr libvlc_media_player);
            /// <summary>
            /// filepath is a char array that the caller NUL-terminates.
            /// </summary>
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_video_take_snapshot")]
            internal static extern int libvlc_video_take_snapshot(IntPtr libvlc_media_player, int num, char[] filepath, int i_width, int i_height);
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_player_get_media")]
            internal static extern IntPtr libvlc_media_player_get_media(IntPtr libvlc_media_player);
            /// <summary>
            /// Fills the caller's struct in place through ref, so its layout must match the native
            /// statistics struct.
            /// </summary>
            [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "libvlc_media_get_stats")]
            internal static extern int libvlc_media_get_stats(IntPtr libvlc_media, ref libvlc_media_stats_t lib_vlc_media_stats);


        }
        /// <summary>
        /// Field order and types mirror the native statistics struct field for field. Reordering,
        /// adding or retyping a field would shift every value after it. Only i_displayed_pictures
        /// is read here.
        /// </summary>
        public struct libvlc_media_stats_t
        {
            public int i_read_bytes;		      /* Number of bytes read */
            public float f_input_bitrate;		      /* Input bitrate */
            public int i_demux_read_bytes;  /* Number of demuxed bytes read */
            public float f_demux_bitrate;	  /* Demuxer bitrate */
            public int i_demux_corrupted;   /* Number of corrupted data packets */
            public int i_demux_discontinuity; /* Number of discontinuities */
            public int i_decoded_video;	      /* Number of video frames decoded */
            public int i_decoded_audio;	      /* Number of audio frames decoded */
            public int i_displayed_pictures;  /* Number of video frames displayed */
            public int i_lost_pictures;       /* Number of video frames lost */
            public int i_played_abuffers;     /* Number of audio buffers played */
            public int i_lost_abuffers;       /* Number of audio buffers lost */
            public int i_sent_packets;        /* Number of packets sent */
            public int i_sent_bytes;	      /* Number of bytes sent */
            public float f_send_bitrate;	      /* Output bitrate */
        }
    }
}
