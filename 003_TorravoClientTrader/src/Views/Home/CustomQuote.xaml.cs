/*
 * Lets the user pick a set of instruments from a list handed in by the caller and stores their
 * symbols in AppConfig.CustomPrice. Two observable collections back the two lists: a pool of
 * unchosen items and the chosen ones, and per-row buttons move an item from one to the other. The
 * data constructor fills the pool and binds both lists. Window_Loaded then moves the symbols saved
 * earlier onto the chosen side. Save writes the chosen symbols back in their displayed order and
 * ends the dialog with DialogResult true.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using System;
using System.Linq;

namespace Torravo.Client.Trader.Views.Home
{
    public partial class CustomQuote : Window
    {
        /// <summary>
        /// Unchosen items, bound to AllDataList by InitData.
        /// </summary>
        private ObservableCollection<SubPriceResultObjectVO> _allObservableCollection;
        /// <summary>
        /// Chosen items, bound to SelectedDataList; their order becomes the order of the saved
        /// symbols.
        /// </summary>
        private ObservableCollection<SubPriceResultObjectVO> _selectedObservableCollection;
        /// <summary>
        /// Stays null when the caller passed no data, which makes Window_Loaded skip restoring the
        /// saved choice.
        /// </summary>
        private List<SubPriceResultObjectVO> SubPriceList;
        public CustomQuote()
        {
            _allObservableCollection = new ObservableCollection<SubPriceResultObjectVO>();
            _selectedObservableCollection = new ObservableCollection<SubPriceResultObjectVO>();
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() creates both collections before they are filled here.
        /// </summary>
        public CustomQuote(List<SubPriceResultObjectVO> SubPriceListData)
            : this()
        {
            if (SubPriceListData != null)
            {
                SubPriceList = SubPriceListData;
                // Only the pool changes when items move, so SubPriceList keeps every item and
                // later lookups still find them.
                SubPriceListData.ForEach(obj => _allObservableCollection.Add(obj));
                InitData();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (SubPriceList != null)
            {
                // Saved symbols are matched in their stored order, so the chosen side is rebuilt
                // in the order they were saved.
                var ll = AppInfo.Instance().AppConfig.CustomPrice;
                if (ll != null)
                {
                    List<SubPriceResultObjectVO> iList = new List<SubPriceResultObjectVO>();
                    foreach (var item in ll)
                    {
                        // Find returns null for a saved symbol no longer in the list; it is left
                        // out, so no blank row can count as a chosen instrument.
                        SubPriceResultObjectVO found = SubPriceList.Find(obj => obj.StockSymbol == item);
                        if (found != null)
                        {
                            iList.Add(found);
                        }
                    }

                    if (iList.Count > 0)
                    {
                        // Example: list A, B, C and saved C, A give chosen C, A and pool B.
                        iList.ForEach(a => _selectedObservableCollection.Add(a));
                        iList.ForEach(a => _allObservableCollection.Remove(a));
                    }
                }
            }

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // With nothing chosen, a prompt is shown and the method returns, leaving both the
            // config and the window unchanged.
            if (SelectedDataList.Items.Count < 1)
            {
                MessageBox.Show("请至少添加一个定制报价", "提示信息");
                return;
            }

            if (SelectedDataList.Items.Count > 0)
            {
                var DataList = _selectedObservableCollection.ToList();
                List<string> ll = new List<string>();
                foreach (var a in DataList)
                {
                    // Null entries are skipped, so no empty symbol is saved.
                    if (a != null)
                    {
                        ll.Add(a.StockSymbol);
                    }
                }

                // Replaces the whole saved list instead of merging with it.
                AppInfo.Instance().AppConfig.CustomPrice = ll;
            }
            else
            {
                AppInfo.Instance().AppConfig.CustomPrice=new List<string>();
            }
            // Setting DialogResult works only for a window opened with ShowDialog; otherwise WPF
            // throws.
            DialogResult = true;
            Close();
        }

        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void InitData()
        {
            //绑定数据
            AllDataList.Items.Clear();
            // Items must be empty before ItemsSource is set, or WPF throws, hence the Clear first.
            AllDataList.ItemsSource = _allObservableCollection;
            AllDataList.ItemContainerStyle = this.Resources["AllDataItems"] as Style;
            SelectedDataList.Items.Clear();
            SelectedDataList.ItemsSource = _selectedObservableCollection;
            SelectedDataList.ItemContainerStyle = this.Resources["SelectedItems"] as Style;
        }

        /// <summary>
        /// The button inside each row acts on its own row, the item its DataContext holds.
        /// </summary>
        private void Button_Click_DelData(object sender, RoutedEventArgs e)
        {
            var item = (SubPriceResultObjectVO)((FrameworkElement)sender).DataContext;
            // The returned item goes to the end of the pool, not back to its first position.
            _allObservableCollection.Add(item);
            _selectedObservableCollection.Remove(item);
        }

        private void Button_Click_AddData(object sender, RoutedEventArgs e)
        {
            var item = (SubPriceResultObjectVO)((FrameworkElement)sender).DataContext;
            // Appending means the saved order follows the order of the clicks.
            _selectedObservableCollection.Add(item);
            _allObservableCollection.Remove(item);
        }

    }
}
