/*
 * Login window that collects credentials and a server choice, then drives a two-stage sign-in
 * through InitService and SSMService. The constructor fills the server list, registers this
 * window's handlers on the services' callback properties and opens the update check. Login_Click
 * stores the credentials in AppInfo and asks InitService to connect. _eomsResult then logs in to
 * SSM at the address the EOMS result carries, and _loginResult saves the outcome, opens HomeUI and
 * closes this window. The error and lost-connection handlers give the login button back.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;

using Torravo.Client.Trader.Util;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Views.Home;
using Torravo.Client.Trader.Views.Update;


namespace Torravo.Client.Trader.Views.User {
    /// <summary>
    /// LoginUI.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUI : Window {
        /// <summary>
        /// Reference to this window, set at the end of the constructor and used by _loginResult to
        /// close it.
        /// </summary>
        private LoginUI _oInstance = null;
        /// <summary>
        /// Index into ServerList of the server to select. -1 means none is chosen yet, so _filldata
        /// looks it up from the saved CurServer.
        /// </summary>
        private int _iDefaultServer = -1;

        public LoginUI() {

            this._oInstance = null;
            this._iDefaultServer = -1;

            InitializeComponent();

            // _filldata runs after InitializeComponent because it writes to cbNetwork and
            // labVersion, which are assigned only once the XAML is loaded.
            this._filldata();

            this._oInstance = this;

            // 监听消息
            InitService.Instance().OnEOMSResult = new InitService.EOMSResult(this._eomsResult);
            InitService.Instance().OnErrorResult = new InitService.ErrorResult(this._errorResult);
            SSMService.Instance().OnErrorResult = new SSMService.ErrorResult(this._errorResult);
            SSMService.Instance().OnLoginResult = new SSMService.LoginResult(this._loginResult);
            SSMService.Instance().OnLostConnection = new SSMService.LostConnection(this._loseConenction);

            // 检查客户端更新
            Dispatcher.Invoke(new Action(delegate {
                VersionCheckUI ui = new VersionCheckUI("Login",false);
                ui.Show();
            }));
        }

        /// <summary>
        /// Close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Login_Click(object sender, RoutedEventArgs e) {

            String sUserName = this.txtUserName.Text.Trim();
            String sPassWord = this.txtPassWord.Password.Trim();

            // Both values are checked after trimming, so input made only of spaces counts as
            // empty.
            if (string.IsNullOrEmpty(sUserName) || string.IsNullOrEmpty(sPassWord)) {
                MessageBox.Show("用户名或密码不能为空！");
                return;
            }

            // The button stays disabled until an error, EOMS failure or lost-connection handler
            // enables it again, so a second click cannot start another attempt meanwhile.
            this.btnOK.IsEnabled = false;

            // 登录信息
            LoginObject oLogin = new LoginObject();
            oLogin.Username = sUserName;
            oLogin.Password = sPassWord;
            AppInfo.Instance().Login = oLogin;

            // 当前选择的网络服务器
            NetworkConfig oCurNetwork = AppInfo.Instance().AppConfig.ServerList.Find((net) => net.DisplayName == this.cbNetwork.Text);
            // The server is matched by the combo box text against DisplayName, so duplicate
            // display names resolve to the first. If none matches, CurNetwork becomes null and no
            // connection is started.
            AppInfo.Instance().CurNetwork = oCurNetwork;

            if (oCurNetwork != null) {

                // Without DirectIP the client connects to the CSSM and CDDS addresses, sending the
                // credentials and the local IP. With DirectIP it only hands InitService the fixed
                // SSM, DDS and ITS addresses.
                if (!oCurNetwork.DirectIP) {
                    InitService.Instance().Connect(oCurNetwork.CSSMIP, oCurNetwork.CSSMPort, oCurNetwork.CDDSIP, oCurNetwork.CDDSPort, sUserName, sPassWord, InternetChecker.Instance().GetLocalIP());
                } else {
                    InitService.Instance().LocalConfig(oCurNetwork.SSMIP, oCurNetwork.SSMPort, oCurNetwork.DDSIP, oCurNetwork.DDSPort, oCurNetwork.ITSIP, oCurNetwork.ITSPort);
                }
            }

            // IsChecked is a nullable bool, so comparing with true treats the indeterminate state
            // as unchecked.
            if (this.cbRemeber.IsChecked == true) {
                // 保存账号信息
                AppInfo.Instance().AppConfig.Username = oLogin.Username;
            }
        }

        /// <summary>
        /// 填充界面数据
        /// </summary>
        private void _filldata() {

            // 服务器
            AppConfigObject oConfig = AppInfo.Instance().AppConfig;

            // 网络服务器
            List<ComboBoxItem> listItem = new List<ComboBoxItem>();
            ComboBoxItem oItem = null;

            for (int i = 0; i < oConfig.ServerList.Count; i++) {

                oItem = new ComboBoxItem();
                // The item shows the server's DisplayName, which Login_Click looks the choice up
                // by. DataContext keeps the raw Code.
                oItem.Content = oConfig.ServerList[i].DisplayName;
                oItem.DataContext = oConfig.ServerList[i].Code;

                listItem.Add(oItem);
            }

            this.cbNetwork.ItemsSource = listItem;

            // 当前默认选择
            if (this._iDefaultServer == -1) {
                // A saved server that is empty or matches no code, as on a first run, picks the first.
                this._iDefaultServer = Math.Max(0, oConfig.ServerList.FindIndex(0, oConfig.ServerList.Count, (net) => net.Code == oConfig.CurServer));
            }

            // CurNetwork is set here so a server is current before any click. Login_Click replaces
            // it with whatever is selected at that time.
            AppInfo.Instance().CurNetwork = oConfig.ServerList[this._iDefaultServer];

            this.cbNetwork.SelectedIndex = this._iDefaultServer;


            // 版本号
            this.labVersion.Content = "1.0.32";
        }

        /// <summary>
        /// 鼠标移动事件(可以拖拽登陆窗口)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseMove(object sender, MouseButtonEventArgs e) {

            if (e.LeftButton == MouseButtonState.Pressed) {
                // DragMove lets the borderless window be moved by dragging while the left button
                // is held.
                DragMove();
            }
        }

        #region 监听回调

        /// <summary>
        /// 评估登录是否成功
        /// </summary>
        /// <param name="obj"></param>
        private void _loginResult(LoginResultObject obj) {

            // 保存返回数据
            AppInfo.Instance().LoginResult = obj;
            // The username is saved on every successful login, whether or not Remember is checked.
            // The Remember choice itself is stored as IsRemeberID by the checkbox handlers.
            this.txtUserName.Dispatcher.Invoke(new Action(delegate { AppInfo.Instance().AppConfig.Username = this.txtUserName.Text; }));
            // CurServer takes the Code of the server used, so the next _filldata selects it again
            // by default.
            this.cbNetwork.Dispatcher.Invoke(new Action(delegate { AppInfo.Instance().AppConfig.CurServer = AppInfo.Instance().CurNetwork.Code; }));

            // 登录成功转跳
            this.Dispatcher.Invoke(new Action(delegate { HomeUI home = new HomeUI(); home.Show(); }));

            // 关闭当前窗口
            this.Dispatcher.Invoke(new Action(delegate { this._oInstance.Close(); }));
        }

        /// <summary>
        /// 登录错误监听
        /// </summary>
        /// <param name="obj"></param>
        private void _errorResult(ErrorResultObject obj) {

            // Any error gives the login button back before the message is shown.
            this.Dispatcher.Invoke(new Action(delegate { this.btnOK.IsEnabled = true; }));

            // Code 12 also opens ChgPasswordUI after its message. Codes other than 12 and 2002
            // take their text from SSMErrorHelper.
            if (obj.ErrorCode == 12) {

                MessageBox.Show("密码过期，请修改密码后登录", "提示");
                this.Dispatcher.Invoke(new Action(delegate { ChgPasswordUI ui = new ChgPasswordUI(); ui.Show(); }));

            } else if (obj.ErrorCode == 2002) {

                MessageBox.Show("会员及其子用户不可以登录简约版", "提示");

            }else {
                MessageBox.Show(SSMErrorHelper.GetMessage(obj.ErrorCode));
            }
        }

        /// <summary>
        /// 获取EOMS监听
        /// </summary>
        /// <param name="oEOMSResult"></param>
        private void _eomsResult(EOMSResultObject oEOMSResult) {

            // A null result means no server details arrived. The attempt ends and the button is
            // enabled again.
            if (oEOMSResult == null) {

                this.Dispatcher.Invoke(new Action( delegate { this.btnOK.IsEnabled = true; }));
                MessageBox.Show("无法获得服务器列表");
                return;
            }

            AppInfo.Instance().EOMS = oEOMSResult;
            this.Dispatcher.Invoke(new Action(delegate {
                    // The credentials are read again from the boxes and trimmed as in Login_Click,
                    // and the WAN address comes from InitService. The call runs through the
                    // Dispatcher because it reads the input controls.
                    SSMService.Instance().Login(oEOMSResult.SSMIP, oEOMSResult.SSMPort, this.txtUserName.Text.Trim(), this.txtPassWord.Password.Trim(), InitService.Instance().WanIP, 0, 60);
            }));
        }

        /// <summary>
        /// 连接断开
        /// </summary>
        /// <param name="oLostConnection"></param>
        private void _loseConenction(LostConnectionObject oLostConnection) {

            // A failed connect (RetryOver) is reported and the button given back. Other reasons
            // are ignored silently.
            if(oLostConnection.LostReason == LostConnectionObject.Reason.RetryOver) {
                // Only this reason enables the button again, so an attempt that loses its
                // connection for another reason leaves it disabled.
                this.Dispatcher.Invoke(new Action(delegate { this.btnOK.IsEnabled = true; }));
                MessageBox.Show("无法连接到SSM服务器", "提示");
            }
        }
        #endregion
        
        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoginUI_Loaded(object sender, RoutedEventArgs e) {

            // 填充用户名
            if (AppInfo.Instance().AppConfig.IsRemeberID) {
                // The saved username is filled only when IsRemeberID is set. Ticking the checkbox
                // to match also raises cbRemeber_Checked.
                this.txtUserName.Text = AppInfo.Instance().AppConfig.Username;
                this.cbRemeber.IsChecked = true;
            }

            //客户端版本
            this.labVersion.Content = "版本：1.0.32";
            
            // 设置文本框样式
            if (!string.IsNullOrEmpty(this.txtUserName.Text)) {

                // With a name present, the real box is shown and the txtUser placeholder hidden,
                // so the name is visible at once.
                this.txtUserName.Visibility = System.Windows.Visibility.Visible;
                this.txtUser.Visibility = System.Windows.Visibility.Hidden;
            } 
        }

        private void txtPass_GotFocus(object sender, RoutedEventArgs e) {
            this.Dispatcher.Invoke(new Action(delegate {

                // Focus on the placeholder swaps it for the real PasswordBox and moves focus
                // there, so typing goes into the password.
                this.txtPass.Visibility = System.Windows.Visibility.Hidden;
                this.txtPassWord.Visibility = System.Windows.Visibility.Visible;
                this.txtPassWord.Focus();
            }));
        }

        private void txtPassWord_LostFocus(object sender, RoutedEventArgs e) {

            // The placeholder returns only when no password was typed, so any entered text keeps
            // the real box visible.
            if (string.IsNullOrEmpty(this.txtPassWord.Password)) {
                this.Dispatcher.Invoke(new Action(delegate {

                    this.txtPass.Visibility = System.Windows.Visibility.Visible;
                    this.txtPassWord.Visibility = System.Windows.Visibility.Hidden;
                }));

            }
        }

        private void txtUser_GotFocus(object sender, RoutedEventArgs e) {

            this.Dispatcher.Invoke(new Action(delegate {

                // Same swap as for the password: the placeholder hides and focus moves to the real
                // username box.
                this.txtUser.Visibility = System.Windows.Visibility.Hidden;
                this.txtUserName.Visibility = System.Windows.Visibility.Visible;
                this.txtUserName.Focus();
            }));
        }

        private void txtUserName_LostFocus(object sender, RoutedEventArgs e) {

            // Text is not trimmed here, so a name of only spaces keeps the real box showing.
            if (string.IsNullOrEmpty(this.txtUserName.Text)) {

                this.Dispatcher.Invoke(new Action(delegate {

                    this.txtUser.Visibility = System.Windows.Visibility.Visible;
                    this.txtUserName.Visibility = System.Windows.Visibility.Hidden;
                }));
            }
        }

        /// <summary>
        /// 是否记住登录账户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRemeber_Checked(object sender, RoutedEventArgs e) {
           // This flag decides whether LoginUI_Loaded refills the saved username the next time the
           // window opens.
           AppInfo.Instance().AppConfig.IsRemeberID=true;
        }

        /// <summary>
        /// 是否记住登录账户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRemeber_Unchecked(object sender, RoutedEventArgs e) {
            AppInfo.Instance().AppConfig.IsRemeberID = false;
        }

    }
}
