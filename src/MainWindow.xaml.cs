using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using TZONE.AVL19.Protocols;

namespace WpfApplication1
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Attribute
        private TcpListener _TcpListener;
        private TcpClient _TcpClient;
        protected NetworkStream _NetStream;
        private bool _IsRun = false;
        private byte[] _Buffer = new byte[0];
        #endregion


        #region Event
        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Closing the window ends the listen loop and releases the port and the device's connection.
            this._IsRun = false;
            _TcpListener?.Stop();
            _TcpClient?.Close();
            base.OnClosed(e);
        }

        private void btnListener_Click(object sender, RoutedEventArgs e)
        {
            // A second click is ignored while running, since the port is already bound.
            if (this._IsRun) return;
            int Port;
            try
            {
                Port = Convert.ToInt32(txtPort.Text.Trim());

                //第一步：在指定端口号上启动 TCPSocket 监听服务
                _TcpListener = new TcpListener(new IPEndPoint(IPAddress.Any, Port));
                _TcpListener.Start();
            }
            catch (Exception ex)
            {
                // A port that is not a number, out of range or already in use is logged, not thrown.
                Print("Listener failed: " + ex.Message);
                return;
            }
            this._IsRun = true;
            Print($"Listener ({Port}) was started");


            //第二步:获取 TCPClient
            Task taskListen = new Task(() =>
             {
                while (this._IsRun)
                {
                    // A client is accepted when none is connected, so a device that reconnects is
                    // accepted again.
                    if (_TcpClient == null)
                    {
                        _TcpClient = _TcpListener.AcceptTcpClient();
                        Print("A new connected! remote:" + _TcpClient.Client.RemoteEndPoint.ToString());

                        this._NetStream = _TcpClient.GetStream();
                    }

                    //第三步: 读取数据
                    // Waits until the device sends or disconnects; readable with nothing available
                    // means the device has gone.
                    if (_TcpClient.Client.Poll(-1, SelectMode.SelectRead) && _TcpClient.Available == 0)
                    {
                        _TcpClient.Close();
                        _TcpClient = null;
                        _Buffer = new byte[0];
                        continue;
                    }
                    if (_TcpClient.Connected && this._NetStream.DataAvailable)
                    {
                        byte[] data = null;
                        // The bytes read are added to those left from earlier reads, and each whole
                        // packet is taken from them, so a message split across reads is decoded once whole.
                        data = new byte[this._TcpClient.Available];
                        _Buffer = _Buffer.Concat(data.Take(this._NetStream.Read(data, 0, data.Length))).ToArray();
                        while ((data = Generic.TakePacket(ref _Buffer)) != null)
                        {
                            string HEX = BitConverter.ToString(data, 0, data.Length).Replace("-", "");
                            string ASCII = Encoding.ASCII.GetString(data, 0, data.Length).Trim(new char[] { '\0' });
                            Print($"HEX:{HEX} ASCII:{ASCII}");



                            //第四步: 解析数据
                            Analysis(data);
                        }

                    }



                }
             });
            taskListen.Start();
             
        }
      
        private void Print(string msg)
        {
            msg = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffff") + "： " + msg + "\r";
            // Print is called from the background listen task, so the append is marshalled to the
            // UI thread; Invoke blocks the task until the log is updated.
            this.rtbLog.Dispatcher.Invoke((Action)(() => {
                this.rtbLog.AppendText(msg);
                this.rtbLog.ScrollToEnd();
            })); 
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        public void Analysis(byte[] data)
        {
            // A packet that fails to decode is logged with this text, followed by the exception's message.
            var msg = "Analysis error";
            try
            {
                // Bytes 4 and 5 are read as the protocol header; a packet shorter than 6 bytes
                // throws here and the error is logged.
                var pInfoCode = System.Text.Encoding.ASCII.GetString(data, 4, 2);//协议头
                if (pInfoCode == "$$")
                {
                    var gx19 = new Generic().Analysis(data);
                    if (gx19 != null)
                    {
                        msg = "IMEI：" + gx19.IMEI + " => Analysis Success";

                        var tag19List = new TAG().ConvertTag06(gx19.Tag06List);
                        if (tag19List != null && tag19List.Count() > 0)
                        {
                            msg += "\r\nTagList:\r\n";
                            for (int i = 0; i < tag19List.Count; i++)
                            {
                                msg += (i + 1) + "、SN:" + tag19List[i].SN + "\r\n";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg += ": " + ex.Message;
            }
            this.Print(msg);
        }



        #endregion



    }



}
