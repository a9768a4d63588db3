/*
 * Write-only string properties copy each capital figure straight into the Content of its own
 * label; nothing is stored, so a figure can't be read back, and setting one leaves the others as
 * they are.
 */
using System.Windows.Controls;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// The account's capital panel: each figure in a labelled cell.
    /// </summary>
    public partial class CapitalDetailControl : UserControl
    {
        public CapitalDetailControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// There is no getter and no conversion: the string goes to the label as given, so
        /// rounding, separators and percent signs are the caller's job.
        /// </summary>
        public string Balance { set { labBalance.Content = value; } }
        public string Available { set { labAvailable.Content = value; } }
        public string CurrentMarget { set { labCurrentMarget.Content = value; } }
        public string HoldingProfits { set { labHoldingProfits.Content = value; } }
        public string PreMargin { set { labPreMargin.Content = value; } }
        public string StockValue { set { labStockValue.Content = value; } }
        public string FloatLoss { set { labFloatLoss.Content = value; } }
        public string Risk { set { labRisk.Content = value; } }
        public string Type { set { labType.Content = value; } }
        public string RiskControlCreditRatio { set { labRiskControlCreditRatio.Content = value; } }
        public string ProfitTakingCreditRatio { set { labProfitTakingCreditRatio.Content = value; } }
    }
}
