using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Windows.Forms;
using ZXing;
using ZXing.QrCode;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// 连接二维码：平板扫码得到本机地址、端口和班级名称后连接。
    /// </summary>
    public partial class QRCodeControl : UserControl
    {
        /// <summary>
        /// 生成二维码前向主窗体取连接信息；主窗体在服务器未启动时会重启服务器。
        /// 返回 null 或 IsSuccess 为 false 时不生成二维码。
        /// </summary>
        public event Func<object, NetworkInterfaceInfo> StartupSuperSocketSuccessed;

        public QRCodeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 生成二维码，内容与局域网广播相同并带上 IP，例如
        /// {"Ip":"192.168.1.10","Port":8899,"Name":"一年级1班","Type":0}。
        /// </summary>
        /// <returns>服务器已启动且二维码已生成</returns>
        public bool GenerateQRCode()
        {
            try
            {
                NetworkInterfaceInfo info = StartupSuperSocketSuccessed?.Invoke(this);
                if (info == null || !info.IsSuccess)
                {
                    return false;
                }
                var content = JsonConvert.SerializeObject(new
                {
                    Ip = info.InterNetwork,
                    Port = info.Port,
                    Name = info.HostName,
                    Type = 0,
                });
                int size = Math.Min(pb_QRCode.Width, pb_QRCode.Height);
                var writer = new BarcodeWriter
                {
                    Format = BarcodeFormat.QR_CODE,
                    Options = new QrCodeEncodingOptions
                    {
                        Width = size,
                        Height = size,
                        Margin = 1,
                        CharacterSet = "UTF-8",
                    }
                };
                // 复制一份：Mono 下生成的位图分辨率为 0，控件画不出来
                Bitmap image;
                using (var raw = writer.Write(content))
                {
                    image = new Bitmap(raw);
                }
                // 可能在非界面线程调用（教师端断开后回到二维码页）
                Action show = () =>
                {
                    var old = pb_QRCode.Image;
                    pb_QRCode.Image = image;
                    old?.Dispose();
                };
                if (this.InvokeRequired)
                {
                    this.Invoke(show);
                }
                else
                {
                    show();
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("生成二维码失败", ex);
                return false;
            }
        }
    }
}
