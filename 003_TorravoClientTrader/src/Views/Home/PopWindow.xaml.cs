/*
 * A small draggable message window: the constructor stores a message and caption, and
 * Window_Loaded copies them into the two labels; OK and the close button both just close it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Home
{
  /// <summary>
  /// PopWindow.xaml 的交互逻辑
  /// </summary>
  public partial class PopWindow : Window
  {
    private String Caption { get; set; }
    private String Message { get; set; }

    /// <summary>
    /// Message comes before Caption here, the reverse of the MessageBox.Show order.
    /// </summary>
    public PopWindow(String Message, String Caption)
    {
      InitializeComponent();

      this.Caption = Caption;
      this.Message = Message;
    }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      this.lbCaption.Content = this.Caption;
      this.lbMessage.Content = this.Message;
    }
    private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // DragMove is called only while the left button is held, since DragMove needs it pressed.
      if (e.LeftButton == MouseButtonState.Pressed)
      { DragMove(); }
    }
    private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      this.Close();
    }
  }
}
