/*
 * Windows Forms client for a market-data server library, built around one TPRServerConnection. The
 * login click creates the connection from the DevID text and the chosen language, logs in, and
 * only then enables the dictionary, push feed, chart and search groups, because their handlers
 * read m_TPRCon and userInfo. The dictionary and chart buttons fetch data and show it in new
 * Dictionary or Quotes windows. The push feed reads messages on a background task and moves each
 * row onto the UI thread through LogAddInfo. Closing the form disconnects the feed, then logs out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarteTia;
namespace TAI_PAN.net_Example
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Created by InitTPRCon on the first login click and kept for every later login attempt,
        /// chart request and search; it stays null until that first click.
        /// </summary>
        TPRServerConnection m_TPRCon;
        /// <summary>
        /// Set after a successful login; the dictionary buttons and the exchange and security type
        /// combo boxes read from it.
        /// </summary>
        TPRUserInfo userInfo;
        /// <summary>
        /// Set by InitFeed and cleared by the stop button, so a later start builds and connects a
        /// new feed.
        /// </summary>
        TPRPushFeed m_PushFeed;
        /// <summary>
        /// Symbol ids used by both the subscribe and the unsubscribe call; the constructor adds the
        /// single id 169286.
        /// </summary>
        List<int> symbols;
        /// <summary>
        /// Selects the first language radio button and disables every group except login, so no
        /// handler that needs the connection or user info can run before login succeeds.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            radioButton_LANGUAGE1.Checked = true;
            groupBox_DICT.Enabled = false;
            groupBox_PUSHFEED.Enabled = false;
            groupbox_TICKDATA.Enabled = false;
            groupBox_SEARCH.Enabled = false;
            symbols = new List<int>();
            symbols.Add(169286);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// The DevID and language are read only here, and this runs only while m_TPRCon is null, so
        /// edits made after the first login click do not change the existing connection. The status
        /// label shows the client info text only when GetConnectionClientInfo returns true.
        /// </summary>
        private void InitTPRCon()
        {
            m_TPRCon = new TPRServerConnection(textBox_DEVID.Text);
            m_TPRCon.ClientLanguage = radioButton_LANGUAGE1.Checked ? TPRClientLanguages.German : TPRClientLanguages.English;
            TPRConnectionClientInfo info = new TPRConnectionClientInfo();
            if (m_TPRCon.GetConnectionClientInfo(ref info))
            {
                label_STATUS_TEXT.Text = info.InfoText;
            }
        }

        /// <summary>
        /// The feed is connected before the reader task starts. FeedProcessing then runs off the UI
        /// thread, which is why it adds rows only through Invoke. This needs m_TPRCon, which exists
        /// only after a login click.
        /// </summary>
        public void InitFeed()
        {
            
            m_PushFeed = m_TPRCon.GetPushFeed();
            m_PushFeed.ConnectFeed();
            Task.Factory.StartNew(() =>
            {
                FeedProcessing();
            });
        }


        /// <summary>
        /// Delegate to allow thread-safe logging into the list.
        /// </summary>
        /// <param name="Item">The item to add.</param>
        private delegate void AddItemCallback(ListViewItem Item);

        /// <summary>
        /// Uses thread-safe invoke to add a row to the eventlog.
        /// </summary>
        /// <param name="Item">The item to add.</param>
        private void LogAddInfo(ListViewItem Item)
        {
            // This is true when the call comes from the feed task. In that case the method calls
            // itself again through Invoke on the form's thread, and that second call takes the
            // else branch.
            if (this.listView_PUSH.InvokeRequired)
            {
                // We are not in the UI thread, switch to the correct one.
                AddItemCallback itemcallback = new AddItemCallback(LogAddInfo);
                this.Invoke(itemcallback, new object[] { Item });
            }
            else
            {
                // We are in the UI thread, safely proceed!
                this.listView_PUSH.Items.Add(Item);
                // Sets the newest row, which is the last item added, as the top visible item so
                // the list follows incoming ticks.
                this.listView_PUSH.TopItem = this.listView_PUSH.Items.Cast<ListViewItem>().LastOrDefault();
            }
        }

        /// <summary>
        /// Runs on the task started by InitFeed and keeps reading until GetNextPushFeedMessage
        /// returns null. If the first message is already null, the loop is never entered and the
        /// method returns.
        /// </summary>
        public void FeedProcessing()
        {
            TPRPushFeedMessage msg = m_PushFeed.GetNextPushFeedMessage();
            if (msg != null)
                do
                {
                    switch (msg.MessageType)
                    {
                        case TPRPushFeedMessageTypes.Quote:
                            TPRQuoteTickMessage tickmsg = msg as TPRQuoteTickMessage;
                            AddItemCallback itemcallback = new AddItemCallback(LogAddInfo);
                            // The first column is the tick time as a long time string; quote and
                            // volume follow as the second and third columns.
                            ListViewItem item = new ListViewItem(tickmsg.QuoteTick.Time.ToLongTimeString());
                            // Red marks an ask, black a last trade and green a bid. A quote type
                            // not listed here gives a row with only the time column.
                            switch (tickmsg.QuoteType)
                            {
                                case TPRQuoteTypes.Ask:
                                    item.ForeColor = Color.Red;
                                    item.SubItems.Add(tickmsg.QuoteTick.Quote.ToString());
                                    item.SubItems.Add(tickmsg.QuoteTick.Volume.ToString());
                                    break;
                                case TPRQuoteTypes.Last:
                                    item.ForeColor = Color.Black;
                                    item.SubItems.Add(tickmsg.QuoteTick.Quote.ToString());
                                    item.SubItems.Add(tickmsg.QuoteTick.Volume.ToString());
                                    break;
                                case TPRQuoteTypes.Bid: // for the bid
                                    item.ForeColor = Color.Green;
                                    item.SubItems.Add(tickmsg.QuoteTick.Quote.ToString());
                                    item.SubItems.Add(tickmsg.QuoteTick.Volume.ToString());
                                    break;
                            }
                            // Invoke runs LogAddInfo on the UI thread and blocks this task until
                            // the row has been added.
                            this.Invoke(itemcallback, new object[] { item });
                            break;
                        // Market depth and all other message types produce no row, but they are
                        // still handed back below like quotes.
                        case TPRPushFeedMessageTypes.MarketDepth:
                            TPRMarketDepthMessage mdepth = msg as TPRMarketDepthMessage;
                            break;
                        default:

                            break;
                    }
                    // Each message goes back through ReturnFeedMessage before the next one is
                    // fetched.
                    m_PushFeed.ReturnFeedMessage(msg);
                    msg = m_PushFeed.GetNextPushFeedMessage();
                } while (msg != null);
        }

        /// <summary>
        /// Does nothing when no feed exists, which lets the closing handler call it at any time.
        /// </summary>
        public void EndFeed()
        {
            if (m_PushFeed != null)
                m_PushFeed.DisconnectFeed();
        }

        private void button_LOGIN_Click(object sender, EventArgs e)
        {

            // Only the first click creates the connection; a retry after a failed login reuses it.
            if (m_TPRCon == null)
                InitTPRCon();
            bool succ = false;
            succ = m_TPRCon.Login(textBox_ID.Text, textBox_PSWD.Text);
            // Shows LoginResultText, or OnlineStatus when that text is empty.
            label_STATUS_TEXT.Text = m_TPRCon.LoginResultText == "" ? m_TPRCon.OnlineStatus.ToString() : m_TPRCon.LoginResultText;
            // On failure the groups stay as they were, so the user can correct the fields and
            // click again.
            if (!succ)
                return;
            groupBox_DICT.Enabled = true;
            groupBox_PUSHFEED.Enabled = true;
            // After success the login group is disabled, so Login is not called twice from this
            // form.
            groupBox_LOGIN.Enabled = false;
            groupbox_TICKDATA.Enabled = true;
            groupBox_SEARCH.Enabled = true;
            // The user info must be read before the three Fill methods run, because two of them
            // bind to its dictionaries.
            userInfo = m_TPRCon.GetUserInfo();
            FillExchangeComboBox();
            FillSecurityTypeComboBox();
            FillSearchTypeComboBox();


            List<int> ids = new List<int>();
            ids.Add(169286);
            ids.Add(79514);
            TPRSymbolList symlist = m_TPRCon.GetSymbols(ids);
        }



        private void FillSearchTypeComboBox()
        {
            // Binds every value of TPRSearchTypes, so SelectedItem is a boxed enum that
            // button_SEARCH_Click casts back.
            comboBox_Searchtypes.DataSource = Enum.GetValues(typeof(TPRSearchTypes)); 
        }
        private void FillExchangeComboBox()
        {
            // A BindingSource over the dictionary makes each item a KeyValuePair;
            // button_SEARCH_Click relies on this when it casts SelectedItem. The combo box stores
            // Key as the value and displays Value.
            comboBox_EXCHANGE.DataSource = new BindingSource(userInfo.Exchanges,null);
            comboBox_EXCHANGE.ValueMember = "Key";
            comboBox_EXCHANGE.DisplayMember = "Value";
        }

        private void FillSecurityTypeComboBox()
        {
            // Uses the same binding as the exchange combo box, so SelectedItem here is a
            // KeyValuePair<Int64, TPRSecurityType>.
            comboBox_SecurityType.DataSource = new BindingSource(userInfo.SecurityTypes, null);
            comboBox_SecurityType.ValueMember = "Key";
            comboBox_SecurityType.DisplayMember = "Value";
        }


        private void button_BRANCHES_Click(object sender, EventArgs e)
        {

            // Each click opens a new non-modal Dictionary window with one row per entry: the id
            // first, then the name.
            Dictionary dict = new Dictionary();
            dict.Text = "branches";
            foreach (KeyValuePair<Int64, TPRBranch> branch in userInfo.Branches)
            {
                // Items.Add returns the item it added, so the name becomes that row's second
                // column.
                dict.listView_X.Items.Add(new ListViewItem(branch.Value.Id.ToString())).SubItems.Add(branch.Value.Name);
            }
            dict.Show();
        }

        private void button_COUNTRIES_Click(object sender, EventArgs e)
        {

            Dictionary dict = new Dictionary();
            dict.Text = "countries";
            foreach (KeyValuePair<Int64, TPRCountry> country in userInfo.Countries)
            {
                dict.listView_X.Items.Add(new ListViewItem(country.Value.Id.ToString())).SubItems.Add(country.Value.Name);
            }
            dict.Show();
        }

        private void button_EXCHANGES_Click(object sender, EventArgs e)
        {

            Dictionary dict = new Dictionary();
            dict.Text = "exchanges";
            foreach (KeyValuePair<Int64, TPRExchange> exchange in userInfo.Exchanges)
            {
                dict.listView_X.Items.Add(new ListViewItem(exchange.Value.Id.ToString())).SubItems.Add(exchange.Value.Name);
            }
            dict.Show();
        }

        private void button_SECURITY_Click(object sender, EventArgs e)
        {

            Dictionary dict = new Dictionary();
            dict.Text = "SecurityTypes";
            foreach (KeyValuePair<Int64, TPRSecurityType> securityType in userInfo.SecurityTypes)
            {
                dict.listView_X.Items.Add(new ListViewItem(securityType.Value.Id.ToString())).SubItems.Add(securityType.Value.Name);
            }
            dict.Show();
        }

        private void linkLabel_TP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passes the same address that the link label shows to Process.Start.
            System.Diagnostics.Process.Start("http://www.vendor-site.example/produkte/tpr.net/csharp.aspx");
        }

        private void button_STARTPUSH_Click(object sender, EventArgs e)
        {
            // Only the first start creates and connects a feed, but SubscribeSymbol is called on
            // every click.
            if (m_PushFeed == null)
                InitFeed();
            m_PushFeed.SubscribeSymbol(symbols);
        }

        private void button_STOPPUSH_Click(object sender, EventArgs e)
        {
            if (m_PushFeed != null)
                m_PushFeed.UnsubscribeSymbol(symbols);
            EndFeed();
            // Clearing the field after disconnecting makes the next start go through InitFeed
            // again, with a new reader task.
            m_PushFeed = null;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disconnects the feed before logging out; each step is skipped when its object was
            // never created.
            EndFeed();
            if (m_TPRCon != null)
                m_TPRCon.Logout();
        }

        private void button_TICK_TODAY_Click(object sender, EventArgs e)
        {
            // Asks for today's ticks for id 169286, starting at midnight; if the result is null,
            // an empty window is shown.
            TPRQuoteTickList ticks = m_TPRCon.GetIntradayChart(169286, DateTime.Now.Date, -1);


            Quotes q = new Quotes();
            q.Text = "Tick today (only Trades)";
            if (ticks != null)
            {
                q.listView_Quotes.BeginUpdate();
                foreach (TPRQuoteTick rt in ticks)
                {
                    ListViewItem lvi = new ListViewItem(rt.Time.ToLongTimeString());
                    // The three empty subitems put quote and volume in the fifth and sixth
                    // columns, the same places where the candle handlers put close and volume.
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add(rt.Quote.ToString());
                    lvi.SubItems.Add(rt.Volume.ToString());
                    q.listView_Quotes.Items.Add(lvi);
                }
                q.listView_Quotes.EndUpdate();
            }
            q.Show();
        }

        private void button_TICK_TODAY_B_A_Click(object sender, EventArgs e)
        {
            TPRQuoteTickList quotes;
            TPRQuoteTickList asks;
            TPRQuoteTickList bids;

            // This overload fills trades, asks and bids in one call through out parameters.
            m_TPRCon.GetIntradayChart(169286, DateTime.Now.Date, out quotes, out asks, out bids, 1);


            Quotes q;
            q = new Quotes();
            q.Text = "Trade today";
            q.listView_Quotes.BeginUpdate();
            // Each non-null list gets its own Quotes window, so up to three windows open. A window
            // whose list is null is created but never shown.
            if (quotes != null)
            {
                foreach (TPRQuoteTick rt in quotes)
                {
                    ListViewItem lvi = new ListViewItem(rt.Time.ToLongTimeString());
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add(rt.Quote.ToString());
                    lvi.SubItems.Add(rt.Volume.ToString());
                    q.listView_Quotes.Items.Add(lvi);
                }
                q.listView_Quotes.EndUpdate();
                q.Show();
            }

            q = new Quotes();
            q.Text = "Ask today";
            q.listView_Quotes.BeginUpdate();
            if (asks != null)
            {
                foreach (TPRQuoteTick rt in asks)
                {
                    ListViewItem lvi = new ListViewItem(rt.Time.ToLongTimeString());
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add(rt.Quote.ToString());
                    lvi.SubItems.Add(rt.Volume.ToString());
                    q.listView_Quotes.Items.Add(lvi);
                }
                q.listView_Quotes.EndUpdate();
                q.Show();
            }
            q = new Quotes();
            q.Text = "Bid today";
            if (bids != null)
            {
                q.listView_Quotes.BeginUpdate();
                foreach (TPRQuoteTick rt in bids)
                {
                    ListViewItem lvi = new ListViewItem(rt.Time.ToLongTimeString());
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add(rt.Quote.ToString());
                    lvi.SubItems.Add(rt.Volume.ToString());
                    q.listView_Quotes.Items.Add(lvi);
                }
                q.listView_Quotes.EndUpdate();
                q.Show();
            }
        }

        private void button_PERIOD1_Click(object sender, EventArgs e)
        {
            // Requests period-1 candles starting at midnight two days back; on a Wednesday, for
            // example, that start is Monday 00:00.
            TPRCandleList candles = m_TPRCon.GetCandleChart(169286, 1, DateTime.Now.Date.AddDays(-2));


            Quotes q = new Quotes();
            q.Text = "1min comprimated Data (3 days)";
            if (candles != null)
            {
                q.listView_Quotes.BeginUpdate();
                foreach (TPRCandle px in candles)
                {
                    // Each row is the date and short time, then open, high, low, close and volume.
                    ListViewItem lvi = new ListViewItem(px.Time.ToShortDateString() + " " + px.Time.ToShortTimeString());
                    lvi.SubItems.Add(px.Open.ToString());
                    lvi.SubItems.Add(px.High.ToString());
                    lvi.SubItems.Add(px.Low.ToString());
                    lvi.SubItems.Add(px.Close.ToString());
                    lvi.SubItems.Add(px.Volume.ToString());
                    q.listView_Quotes.Items.Add(lvi);
                }
                q.listView_Quotes.EndUpdate();
            }

            q.Show();
        }
        private void button_PERIOD7_Click(object sender, EventArgs e)
        {
            // Same request as the period-1 handler, but with period 7 and the same two-day-back
            // start.
            TPRCandleList candles = m_TPRCon.GetCandleChart(169286, 7, DateTime.Now.Date.AddDays(-2));


            Quotes q = new Quotes();
            q.Text = "7min comprimated Data (3 days)";
            if (candles != null)
            {
                q.listView_Quotes.BeginUpdate();
                foreach (TPRCandle px in candles)
                {
                    ListViewItem lvi = new ListViewItem(px.Time.ToShortDateString() + " " + px.Time.ToShortTimeString());
                    lvi.SubItems.Add(px.Open.ToString());
                    lvi.SubItems.Add(px.High.ToString());
                    lvi.SubItems.Add(px.Low.ToString());
                    lvi.SubItems.Add(px.Close.ToString());
                    lvi.SubItems.Add(px.Volume.ToString());
                    q.listView_Quotes.Items.Add(lvi);
                }
                q.listView_Quotes.EndUpdate();
            }

            q.Show();
        }

        private void button_EOD14_Click(object sender, EventArgs e)
        {
            // This overload takes no period and starts 13 days before today, so today plus 13
            // earlier days cover 14 calendar days.
            TPRCandleList candles = m_TPRCon.GetCandleChart(169286, DateTime.Now.Date.AddDays(-13));


            Quotes q = new Quotes();
            q.Text = "end-of-day Data (2 Weeks)";
            if (candles != null)
            {
                q.listView_Quotes.BeginUpdate();
                foreach (TPRCandle px in candles)
                {
                    // End-of-day rows show only the date, followed by the same five value columns
                    // as the intraday candles.
                    ListViewItem lvi = new ListViewItem(px.Time.ToShortDateString());
                    lvi.SubItems.Add(px.Open.ToString());
                    lvi.SubItems.Add(px.High.ToString());
                    lvi.SubItems.Add(px.Low.ToString());
                    lvi.SubItems.Add(px.Close.ToString());
                    lvi.SubItems.Add(px.Volume.ToString());
                    q.listView_Quotes.Items.Add(lvi);
                }
                q.listView_Quotes.EndUpdate();
            }

            q.Show();
        }

        private void button_SEARCH_Click(object sender, EventArgs e)
        {
            KeyValuePair<Int64,TPRSecurityType> sectyp;
            KeyValuePair<Int64, TPRExchange> excD;

            // Both selections must be KeyValuePairs of the expected types; if either is not, the
            // method returns before the old results are cleared.
            object o = comboBox_SecurityType.SelectedItem;
            if (!(o is KeyValuePair<Int64,TPRSecurityType>))
                return;
            sectyp = (KeyValuePair<Int64, TPRSecurityType>)o;
            o = comboBox_EXCHANGE.SelectedItem;
            if (!(o is KeyValuePair<Int64, TPRExchange>))
                return;
            excD = (KeyValuePair<Int64, TPRExchange>)o;
            lvErgebnisse.Items.Clear();
            // The search type comes from the enum-bound combo box; only the keys of the chosen
            // security type and exchange are sent.
            TPRSymbolList symlist = m_TPRCon.Search((TPRSearchTypes)comboBox_Searchtypes.SelectedItem, textBox_SEARCHSTRING.Text,
                sectyp.Key, excD.Key);
            lvErgebnisse.BeginUpdate();
            foreach (TPRSymbol sym in symlist)
            {
                ListViewItem itm = new ListViewItem();
                itm.Text = sym.SymbolString;
                // Each row keeps its TPRSymbol in Tag, so the full symbol can be reached from a
                // selected row.
                itm.Tag = sym;
                itm.SubItems.Add(sym.Name);
                itm.SubItems.Add(sym.ISIN);
                // The last column is the quote of the symbol's last trade.
                itm.SubItems.Add(sym.LastTrade.Quote.ToString());
                lvErgebnisse.Items.Add(itm);

            }
            lvErgebnisse.EndUpdate();

        }

        /// <summary>
        /// These handlers are wired in InitializeComponent, so removing them would also require
        /// removing those subscriptions.
        /// </summary>
        private void textBox_DEVID_TextChanged(object sender, EventArgs e) { }
        private void textBox_ID_TextChanged(object sender, EventArgs e) { }
        private void comboBox_EXCHANGE_SelectedIndexChanged(object sender, EventArgs e) { }
    }
}
