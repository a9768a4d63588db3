/*
 * Dialog for changing the logged-in user's password: OK checks that the two new entries match and
 * sends the request through the shared InitService, whose success and error callbacks this window
 * holds while open. Success closes the window; an error code is turned into a message and the
 * dialog stays open for another try.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.User
{
  /// <summary>
  /// chgpasswordui.xaml 的交互逻辑
  /// </summary>
  public partial class ChgPasswordUI : Window
  {
    /// <summary>
    /// Registering here replaces the handlers set earlier on the shared InitService instance, so the
    /// most recently opened dialog receives the result; closing gives the earlier ones back.
    /// </summary>
    public ChgPasswordUI()
    {
      InitializeComponent();

      InitService.ChangePasswordResult previousChangePasswordResult = InitService.Instance().OnChangePasswordResult;
      InitService.ErrorResult previousErrorResult = InitService.Instance().OnErrorResult;
      InitService.Instance().OnChangePasswordResult = new InitService.ChangePasswordResult(this.ChangePasswordResult);
      InitService.Instance().OnErrorResult = new InitService.ErrorResult(this.ErrorResult);
      this.Closed += delegate
      {
        InitService.Instance().OnChangePasswordResult = previousChangePasswordResult;
        InitService.Instance().OnErrorResult = previousErrorResult;
      };
    }
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      // A mismatch stops here with focus on the first new-password box; no request is sent.
      if (this.txtNewPassword.Password != this.txtNewPassword1.Password)
      {
        this.txtNewPassword.Focus();

        MessageBox.Show("两次密码不一致");
        
        return;
      }
      // The result does not come back from this call but through the ChangePasswordResult or
      // ErrorResult handlers set in the constructor.
      InitService.Instance().ChangePassword(AppInfo.Instance().CurNetwork.CSSMIP,
                                            AppInfo.Instance().CurNetwork.CSSMPort,
                                            AppInfo.Instance().Login.Username,
                                            this.txtOldPassword.Password,
                                            this.txtNewPassword.Password);
    }
    private void ChangePasswordResult(ChangePasswordResultObject message)
    {
      MessageBox.Show("密码修改成功");

      // Dispatcher.Invoke lets the close run on the window's thread, whichever thread raised the
      // callback.
      this.Dispatcher.Invoke(new Action(
        delegate()
        {
          this.Close();
        })
      );
    }
    private void ErrorResult(ErrorResultObject message)
    {
      // The error code is turned into text by SSMErrorHelper; the window is left open.
      MessageBox.Show(SSMErrorHelper.GetMessage(message.ErrorCode));
    }

    private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.LeftButton == MouseButtonState.Pressed)
      { DragMove(); }
    }

    private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Close();
    }
  }
}
