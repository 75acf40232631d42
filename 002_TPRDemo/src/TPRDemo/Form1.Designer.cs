namespace TAI_PAN.net_Example
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox_DEVID = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_ID = new System.Windows.Forms.TextBox();
            this.textBox_PSWD = new System.Windows.Forms.TextBox();
            this.button_LOGIN = new System.Windows.Forms.Button();
            this.radioButton_LANGUAGE1 = new System.Windows.Forms.RadioButton();
            this.radioButton_LANGUAGE2 = new System.Windows.Forms.RadioButton();
            this.label_STATUS = new System.Windows.Forms.Label();
            this.label_STATUS_TEXT = new System.Windows.Forms.Label();
            this.button_BRANCHES = new System.Windows.Forms.Button();
            this.button_COUNTRIES = new System.Windows.Forms.Button();
            this.button_EXCHANGES = new System.Windows.Forms.Button();
            this.groupBox_DICT = new System.Windows.Forms.GroupBox();
            this.button_SECURITY = new System.Windows.Forms.Button();
            this.groupBox_LOGIN = new System.Windows.Forms.GroupBox();
            this.linkLabel_TP = new System.Windows.Forms.LinkLabel();
            this.groupBox_PUSHFEED = new System.Windows.Forms.GroupBox();
            this.button_STOPPUSH = new System.Windows.Forms.Button();
            this.listView_PUSH = new System.Windows.Forms.ListView();
            this.columnHeader_TIME = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_QUOTE = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_VOLUME = new System.Windows.Forms.ColumnHeader();
            this.button_STARTPUSH = new System.Windows.Forms.Button();
            this.groupbox_TICKDATA = new System.Windows.Forms.GroupBox();
            this.button_EOD14 = new System.Windows.Forms.Button();
            this.button_PERIOD7 = new System.Windows.Forms.Button();
            this.button_PERIOD1 = new System.Windows.Forms.Button();
            this.button_TICK_TODAY_B_A = new System.Windows.Forms.Button();
            this.button_TICK_TODAY = new System.Windows.Forms.Button();
            this.groupBox_SEARCH = new System.Windows.Forms.GroupBox();
            this.lvErgebnisse = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.comboBox_Searchtypes = new System.Windows.Forms.ComboBox();
            this.comboBox_SecurityType = new System.Windows.Forms.ComboBox();
            this.textBox_SEARCHSTRING = new System.Windows.Forms.TextBox();
            this.comboBox_EXCHANGE = new System.Windows.Forms.ComboBox();
            this.button_SEARCH = new System.Windows.Forms.Button();
            this.groupBox_DICT.SuspendLayout();
            this.groupBox_LOGIN.SuspendLayout();
            this.groupBox_PUSHFEED.SuspendLayout();
            this.groupbox_TICKDATA.SuspendLayout();
            this.groupBox_SEARCH.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox_DEVID
            // 
            this.textBox_DEVID.Location = new System.Drawing.Point(80, 19);
            this.textBox_DEVID.Margin = new System.Windows.Forms.Padding(2);
            this.textBox_DEVID.Name = "textBox_DEVID";
            this.textBox_DEVID.Size = new System.Drawing.Size(188, 20);
            this.textBox_DEVID.TabIndex = 0;
            this.textBox_DEVID.TextChanged += new System.EventHandler(this.textBox_DEVID_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 21);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "DevID:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 43);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "CustomerID:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 64);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Password:";
            // 
            // textBox_ID
            // 
            this.textBox_ID.Location = new System.Drawing.Point(80, 41);
            this.textBox_ID.Margin = new System.Windows.Forms.Padding(2);
            this.textBox_ID.Name = "textBox_ID";
            this.textBox_ID.Size = new System.Drawing.Size(65, 20);
            this.textBox_ID.TabIndex = 4;
            this.textBox_ID.TextChanged += new System.EventHandler(this.textBox_ID_TextChanged);
            // 
            // textBox_PSWD
            // 
            this.textBox_PSWD.Location = new System.Drawing.Point(80, 64);
            this.textBox_PSWD.Margin = new System.Windows.Forms.Padding(2);
            this.textBox_PSWD.Name = "textBox_PSWD";
            this.textBox_PSWD.Size = new System.Drawing.Size(65, 20);
            this.textBox_PSWD.TabIndex = 5;
            // 
            // button_LOGIN
            // 
            this.button_LOGIN.Location = new System.Drawing.Point(192, 64);
            this.button_LOGIN.Margin = new System.Windows.Forms.Padding(2);
            this.button_LOGIN.Name = "button_LOGIN";
            this.button_LOGIN.Size = new System.Drawing.Size(73, 36);
            this.button_LOGIN.TabIndex = 6;
            this.button_LOGIN.Text = "Login";
            this.button_LOGIN.UseVisualStyleBackColor = true;
            this.button_LOGIN.Click += new System.EventHandler(this.button_LOGIN_Click);
            // 
            // radioButton_LANGUAGE1
            // 
            this.radioButton_LANGUAGE1.AutoSize = true;
            this.radioButton_LANGUAGE1.Location = new System.Drawing.Point(191, 41);
            this.radioButton_LANGUAGE1.Margin = new System.Windows.Forms.Padding(2);
            this.radioButton_LANGUAGE1.Name = "radioButton_LANGUAGE1";
            this.radioButton_LANGUAGE1.Size = new System.Drawing.Size(40, 17);
            this.radioButton_LANGUAGE1.TabIndex = 7;
            this.radioButton_LANGUAGE1.TabStop = true;
            this.radioButton_LANGUAGE1.Text = "DE";
            this.radioButton_LANGUAGE1.UseVisualStyleBackColor = true;
            // 
            // radioButton_LANGUAGE2
            // 
            this.radioButton_LANGUAGE2.AutoSize = true;
            this.radioButton_LANGUAGE2.Location = new System.Drawing.Point(229, 41);
            this.radioButton_LANGUAGE2.Margin = new System.Windows.Forms.Padding(2);
            this.radioButton_LANGUAGE2.Name = "radioButton_LANGUAGE2";
            this.radioButton_LANGUAGE2.Size = new System.Drawing.Size(40, 17);
            this.radioButton_LANGUAGE2.TabIndex = 8;
            this.radioButton_LANGUAGE2.TabStop = true;
            this.radioButton_LANGUAGE2.Text = "EN";
            this.radioButton_LANGUAGE2.UseVisualStyleBackColor = true;
            // 
            // label_STATUS
            // 
            this.label_STATUS.AutoSize = true;
            this.label_STATUS.Location = new System.Drawing.Point(12, 87);
            this.label_STATUS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label_STATUS.Name = "label_STATUS";
            this.label_STATUS.Size = new System.Drawing.Size(40, 13);
            this.label_STATUS.TabIndex = 9;
            this.label_STATUS.Text = "Status:";
            // 
            // label_STATUS_TEXT
            // 
            this.label_STATUS_TEXT.AutoSize = true;
            this.label_STATUS_TEXT.Location = new System.Drawing.Point(82, 89);
            this.label_STATUS_TEXT.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label_STATUS_TEXT.Name = "label_STATUS_TEXT";
            this.label_STATUS_TEXT.Size = new System.Drawing.Size(0, 13);
            this.label_STATUS_TEXT.TabIndex = 10;
            // 
            // button_BRANCHES
            // 
            this.button_BRANCHES.Location = new System.Drawing.Point(4, 21);
            this.button_BRANCHES.Margin = new System.Windows.Forms.Padding(2);
            this.button_BRANCHES.Name = "button_BRANCHES";
            this.button_BRANCHES.Size = new System.Drawing.Size(88, 27);
            this.button_BRANCHES.TabIndex = 11;
            this.button_BRANCHES.Text = "Branches";
            this.button_BRANCHES.UseVisualStyleBackColor = true;
            this.button_BRANCHES.Click += new System.EventHandler(this.button_BRANCHES_Click);
            // 
            // button_COUNTRIES
            // 
            this.button_COUNTRIES.Location = new System.Drawing.Point(4, 53);
            this.button_COUNTRIES.Margin = new System.Windows.Forms.Padding(2);
            this.button_COUNTRIES.Name = "button_COUNTRIES";
            this.button_COUNTRIES.Size = new System.Drawing.Size(88, 31);
            this.button_COUNTRIES.TabIndex = 12;
            this.button_COUNTRIES.Text = "Countries";
            this.button_COUNTRIES.UseVisualStyleBackColor = true;
            this.button_COUNTRIES.Click += new System.EventHandler(this.button_COUNTRIES_Click);
            // 
            // button_EXCHANGES
            // 
            this.button_EXCHANGES.Location = new System.Drawing.Point(4, 89);
            this.button_EXCHANGES.Margin = new System.Windows.Forms.Padding(2);
            this.button_EXCHANGES.Name = "button_EXCHANGES";
            this.button_EXCHANGES.Size = new System.Drawing.Size(88, 32);
            this.button_EXCHANGES.TabIndex = 13;
            this.button_EXCHANGES.Text = "Exchanges";
            this.button_EXCHANGES.UseVisualStyleBackColor = true;
            this.button_EXCHANGES.Click += new System.EventHandler(this.button_EXCHANGES_Click);
            // 
            // groupBox_DICT
            // 
            this.groupBox_DICT.Controls.Add(this.button_SECURITY);
            this.groupBox_DICT.Controls.Add(this.button_BRANCHES);
            this.groupBox_DICT.Controls.Add(this.button_EXCHANGES);
            this.groupBox_DICT.Controls.Add(this.button_COUNTRIES);
            this.groupBox_DICT.Location = new System.Drawing.Point(290, 10);
            this.groupBox_DICT.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox_DICT.Name = "groupBox_DICT";
            this.groupBox_DICT.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox_DICT.Size = new System.Drawing.Size(98, 165);
            this.groupBox_DICT.TabIndex = 14;
            this.groupBox_DICT.TabStop = false;
            this.groupBox_DICT.Text = "Dictionaries";
            // 
            // button_SECURITY
            // 
            this.button_SECURITY.Location = new System.Drawing.Point(5, 125);
            this.button_SECURITY.Margin = new System.Windows.Forms.Padding(2);
            this.button_SECURITY.Name = "button_SECURITY";
            this.button_SECURITY.Size = new System.Drawing.Size(88, 33);
            this.button_SECURITY.TabIndex = 14;
            this.button_SECURITY.Text = "SecurityTypes";
            this.button_SECURITY.UseVisualStyleBackColor = true;
            this.button_SECURITY.Click += new System.EventHandler(this.button_SECURITY_Click);
            // 
            // groupBox_LOGIN
            // 
            this.groupBox_LOGIN.Controls.Add(this.label1);
            this.groupBox_LOGIN.Controls.Add(this.textBox_DEVID);
            this.groupBox_LOGIN.Controls.Add(this.label_STATUS_TEXT);
            this.groupBox_LOGIN.Controls.Add(this.label2);
            this.groupBox_LOGIN.Controls.Add(this.label_STATUS);
            this.groupBox_LOGIN.Controls.Add(this.label3);
            this.groupBox_LOGIN.Controls.Add(this.radioButton_LANGUAGE2);
            this.groupBox_LOGIN.Controls.Add(this.textBox_ID);
            this.groupBox_LOGIN.Controls.Add(this.radioButton_LANGUAGE1);
            this.groupBox_LOGIN.Controls.Add(this.textBox_PSWD);
            this.groupBox_LOGIN.Controls.Add(this.button_LOGIN);
            this.groupBox_LOGIN.Location = new System.Drawing.Point(9, 10);
            this.groupBox_LOGIN.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox_LOGIN.Name = "groupBox_LOGIN";
            this.groupBox_LOGIN.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox_LOGIN.Size = new System.Drawing.Size(276, 113);
            this.groupBox_LOGIN.TabIndex = 15;
            this.groupBox_LOGIN.TabStop = false;
            this.groupBox_LOGIN.Text = "Login";
            // 
            // linkLabel_TP
            // 
            this.linkLabel_TP.AutoSize = true;
            this.linkLabel_TP.Location = new System.Drawing.Point(20, 447);
            this.linkLabel_TP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.linkLabel_TP.Name = "linkLabel_TP";
            this.linkLabel_TP.Size = new System.Drawing.Size(232, 13);
            this.linkLabel_TP.TabIndex = 16;
            this.linkLabel_TP.TabStop = true;
            this.linkLabel_TP.Text = "http://www.vendor-site.example/produkte/tpr.net/csharp.aspx";
            this.linkLabel_TP.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.linkLabel_TP.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_TP_LinkClicked);
            // 
            // groupBox_PUSHFEED
            // 
            this.groupBox_PUSHFEED.Controls.Add(this.button_STOPPUSH);
            this.groupBox_PUSHFEED.Controls.Add(this.listView_PUSH);
            this.groupBox_PUSHFEED.Controls.Add(this.button_STARTPUSH);
            this.groupBox_PUSHFEED.Location = new System.Drawing.Point(9, 192);
            this.groupBox_PUSHFEED.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox_PUSHFEED.Name = "groupBox_PUSHFEED";
            this.groupBox_PUSHFEED.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox_PUSHFEED.Size = new System.Drawing.Size(378, 243);
            this.groupBox_PUSHFEED.TabIndex = 17;
            this.groupBox_PUSHFEED.TabStop = false;
            this.groupBox_PUSHFEED.Text = "Pushfeed (Daimler)";
            // 
            // button_STOPPUSH
            // 
            this.button_STOPPUSH.Location = new System.Drawing.Point(95, 18);
            this.button_STOPPUSH.Margin = new System.Windows.Forms.Padding(2);
            this.button_STOPPUSH.Name = "button_STOPPUSH";
            this.button_STOPPUSH.Size = new System.Drawing.Size(80, 34);
            this.button_STOPPUSH.TabIndex = 2;
            this.button_STOPPUSH.Text = "stop";
            this.button_STOPPUSH.UseVisualStyleBackColor = true;
            this.button_STOPPUSH.Click += new System.EventHandler(this.button_STOPPUSH_Click);
            // 
            // listView_PUSH
            // 
            this.listView_PUSH.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_TIME,
            this.columnHeader_QUOTE,
            this.columnHeader_VOLUME});
            this.listView_PUSH.FullRowSelect = true;
            this.listView_PUSH.GridLines = true;
            this.listView_PUSH.HideSelection = false;
            this.listView_PUSH.Location = new System.Drawing.Point(5, 67);
            this.listView_PUSH.Margin = new System.Windows.Forms.Padding(2);
            this.listView_PUSH.Name = "listView_PUSH";
            this.listView_PUSH.Size = new System.Drawing.Size(369, 154);
            this.listView_PUSH.TabIndex = 1;
            this.listView_PUSH.UseCompatibleStateImageBehavior = false;
            this.listView_PUSH.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader_TIME
            // 
            this.columnHeader_TIME.Text = "Time";
            this.columnHeader_TIME.Width = 120;
            // 
            // columnHeader_QUOTE
            // 
            this.columnHeader_QUOTE.Text = "Quote";
            this.columnHeader_QUOTE.Width = 120;
            // 
            // columnHeader_VOLUME
            // 
            this.columnHeader_VOLUME.Text = "Volume";
            this.columnHeader_VOLUME.Width = 120;
            // 
            // button_STARTPUSH
            // 
            this.button_STARTPUSH.Location = new System.Drawing.Point(4, 18);
            this.button_STARTPUSH.Margin = new System.Windows.Forms.Padding(2);
            this.button_STARTPUSH.Name = "button_STARTPUSH";
            this.button_STARTPUSH.Size = new System.Drawing.Size(86, 34);
            this.button_STARTPUSH.TabIndex = 0;
            this.button_STARTPUSH.Text = "start ";
            this.button_STARTPUSH.UseVisualStyleBackColor = true;
            this.button_STARTPUSH.Click += new System.EventHandler(this.button_STARTPUSH_Click);
            // 
            // groupbox_TICKDATA
            // 
            this.groupbox_TICKDATA.Controls.Add(this.button_EOD14);
            this.groupbox_TICKDATA.Controls.Add(this.button_PERIOD7);
            this.groupbox_TICKDATA.Controls.Add(this.button_PERIOD1);
            this.groupbox_TICKDATA.Controls.Add(this.button_TICK_TODAY_B_A);
            this.groupbox_TICKDATA.Controls.Add(this.button_TICK_TODAY);
            this.groupbox_TICKDATA.Location = new System.Drawing.Point(392, 11);
            this.groupbox_TICKDATA.Margin = new System.Windows.Forms.Padding(2);
            this.groupbox_TICKDATA.Name = "groupbox_TICKDATA";
            this.groupbox_TICKDATA.Padding = new System.Windows.Forms.Padding(2);
            this.groupbox_TICKDATA.Size = new System.Drawing.Size(231, 177);
            this.groupbox_TICKDATA.TabIndex = 18;
            this.groupbox_TICKDATA.TabStop = false;
            this.groupbox_TICKDATA.Text = "ChartData (Daimler)";
            // 
            // button_EOD14
            // 
            this.button_EOD14.Location = new System.Drawing.Point(7, 140);
            this.button_EOD14.Margin = new System.Windows.Forms.Padding(2);
            this.button_EOD14.Name = "button_EOD14";
            this.button_EOD14.Size = new System.Drawing.Size(178, 24);
            this.button_EOD14.TabIndex = 4;
            this.button_EOD14.Text = "end-of-day Data (2 Weeks)";
            this.button_EOD14.UseVisualStyleBackColor = true;
            this.button_EOD14.Click += new System.EventHandler(this.button_EOD14_Click);
            // 
            // button_PERIOD7
            // 
            this.button_PERIOD7.Location = new System.Drawing.Point(7, 112);
            this.button_PERIOD7.Margin = new System.Windows.Forms.Padding(2);
            this.button_PERIOD7.Name = "button_PERIOD7";
            this.button_PERIOD7.Size = new System.Drawing.Size(178, 24);
            this.button_PERIOD7.TabIndex = 3;
            this.button_PERIOD7.Text = "7min comprimated Data (3 days)";
            this.button_PERIOD7.UseVisualStyleBackColor = true;
            this.button_PERIOD7.Click += new System.EventHandler(this.button_PERIOD7_Click);
            // 
            // button_PERIOD1
            // 
            this.button_PERIOD1.Location = new System.Drawing.Point(6, 83);
            this.button_PERIOD1.Margin = new System.Windows.Forms.Padding(2);
            this.button_PERIOD1.Name = "button_PERIOD1";
            this.button_PERIOD1.Size = new System.Drawing.Size(178, 24);
            this.button_PERIOD1.TabIndex = 2;
            this.button_PERIOD1.Text = "1min comprimated Data (today)";
            this.button_PERIOD1.UseVisualStyleBackColor = true;
            this.button_PERIOD1.Click += new System.EventHandler(this.button_PERIOD1_Click);
            // 
            // button_TICK_TODAY_B_A
            // 
            this.button_TICK_TODAY_B_A.Location = new System.Drawing.Point(6, 52);
            this.button_TICK_TODAY_B_A.Margin = new System.Windows.Forms.Padding(2);
            this.button_TICK_TODAY_B_A.Name = "button_TICK_TODAY_B_A";
            this.button_TICK_TODAY_B_A.Size = new System.Drawing.Size(178, 24);
            this.button_TICK_TODAY_B_A.TabIndex = 1;
            this.button_TICK_TODAY_B_A.Text = "Tick today (Bid, Ask and Trade)";
            this.button_TICK_TODAY_B_A.UseVisualStyleBackColor = true;
            this.button_TICK_TODAY_B_A.Click += new System.EventHandler(this.button_TICK_TODAY_B_A_Click);
            // 
            // button_TICK_TODAY
            // 
            this.button_TICK_TODAY.Location = new System.Drawing.Point(7, 19);
            this.button_TICK_TODAY.Margin = new System.Windows.Forms.Padding(2);
            this.button_TICK_TODAY.Name = "button_TICK_TODAY";
            this.button_TICK_TODAY.Size = new System.Drawing.Size(178, 24);
            this.button_TICK_TODAY.TabIndex = 0;
            this.button_TICK_TODAY.Text = "Tick today (only Trades)";
            this.button_TICK_TODAY.UseVisualStyleBackColor = true;
            this.button_TICK_TODAY.Click += new System.EventHandler(this.button_TICK_TODAY_Click);
            // 
            // groupBox_SEARCH
            // 
            this.groupBox_SEARCH.Controls.Add(this.lvErgebnisse);
            this.groupBox_SEARCH.Controls.Add(this.comboBox_Searchtypes);
            this.groupBox_SEARCH.Controls.Add(this.comboBox_SecurityType);
            this.groupBox_SEARCH.Controls.Add(this.textBox_SEARCHSTRING);
            this.groupBox_SEARCH.Controls.Add(this.comboBox_EXCHANGE);
            this.groupBox_SEARCH.Controls.Add(this.button_SEARCH);
            this.groupBox_SEARCH.Location = new System.Drawing.Point(392, 192);
            this.groupBox_SEARCH.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox_SEARCH.Name = "groupBox_SEARCH";
            this.groupBox_SEARCH.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox_SEARCH.Size = new System.Drawing.Size(465, 277);
            this.groupBox_SEARCH.TabIndex = 19;
            this.groupBox_SEARCH.TabStop = false;
            this.groupBox_SEARCH.Text = "Search";
            // 
            // lvErgebnisse
            // 
            this.lvErgebnisse.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.lvErgebnisse.FullRowSelect = true;
            this.lvErgebnisse.GridLines = true;
            this.lvErgebnisse.HideSelection = false;
            this.lvErgebnisse.Location = new System.Drawing.Point(0, 114);
            this.lvErgebnisse.Margin = new System.Windows.Forms.Padding(2);
            this.lvErgebnisse.Name = "lvErgebnisse";
            this.lvErgebnisse.Size = new System.Drawing.Size(439, 154);
            this.lvErgebnisse.TabIndex = 5;
            this.lvErgebnisse.UseCompatibleStateImageBehavior = false;
            this.lvErgebnisse.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Symbol";
            this.columnHeader1.Width = 120;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "ISIN";
            this.columnHeader3.Width = 120;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "LastTrade";
            // 
            // comboBox_Searchtypes
            // 
            this.comboBox_Searchtypes.FormattingEnabled = true;
            this.comboBox_Searchtypes.Location = new System.Drawing.Point(4, 89);
            this.comboBox_Searchtypes.Margin = new System.Windows.Forms.Padding(2);
            this.comboBox_Searchtypes.Name = "comboBox_Searchtypes";
            this.comboBox_Searchtypes.Size = new System.Drawing.Size(180, 21);
            this.comboBox_Searchtypes.TabIndex = 4;
            // 
            // comboBox_SecurityType
            // 
            this.comboBox_SecurityType.FormattingEnabled = true;
            this.comboBox_SecurityType.Location = new System.Drawing.Point(5, 65);
            this.comboBox_SecurityType.Margin = new System.Windows.Forms.Padding(2);
            this.comboBox_SecurityType.Name = "comboBox_SecurityType";
            this.comboBox_SecurityType.Size = new System.Drawing.Size(180, 21);
            this.comboBox_SecurityType.TabIndex = 3;
            // 
            // textBox_SEARCHSTRING
            // 
            this.textBox_SEARCHSTRING.Location = new System.Drawing.Point(5, 18);
            this.textBox_SEARCHSTRING.Margin = new System.Windows.Forms.Padding(2);
            this.textBox_SEARCHSTRING.Name = "textBox_SEARCHSTRING";
            this.textBox_SEARCHSTRING.Size = new System.Drawing.Size(179, 20);
            this.textBox_SEARCHSTRING.TabIndex = 2;
            // 
            // comboBox_EXCHANGE
            // 
            this.comboBox_EXCHANGE.FormattingEnabled = true;
            this.comboBox_EXCHANGE.Location = new System.Drawing.Point(4, 41);
            this.comboBox_EXCHANGE.Margin = new System.Windows.Forms.Padding(2);
            this.comboBox_EXCHANGE.Name = "comboBox_EXCHANGE";
            this.comboBox_EXCHANGE.Size = new System.Drawing.Size(180, 21);
            this.comboBox_EXCHANGE.TabIndex = 1;
            this.comboBox_EXCHANGE.SelectedIndexChanged += new System.EventHandler(this.comboBox_EXCHANGE_SelectedIndexChanged);
            // 
            // button_SEARCH
            // 
            this.button_SEARCH.Location = new System.Drawing.Point(237, 89);
            this.button_SEARCH.Margin = new System.Windows.Forms.Padding(2);
            this.button_SEARCH.Name = "button_SEARCH";
            this.button_SEARCH.Size = new System.Drawing.Size(178, 19);
            this.button_SEARCH.TabIndex = 0;
            this.button_SEARCH.Text = "Search";
            this.button_SEARCH.UseVisualStyleBackColor = true;
            this.button_SEARCH.Click += new System.EventHandler(this.button_SEARCH_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(896, 480);
            this.Controls.Add(this.groupBox_SEARCH);
            this.Controls.Add(this.groupbox_TICKDATA);
            this.Controls.Add(this.groupBox_PUSHFEED);
            this.Controls.Add(this.linkLabel_TP);
            this.Controls.Add(this.groupBox_LOGIN);
            this.Controls.Add(this.groupBox_DICT);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "Form1";
            this.Text = "OBDEVIO .net Example";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox_DICT.ResumeLayout(false);
            this.groupBox_LOGIN.ResumeLayout(false);
            this.groupBox_LOGIN.PerformLayout();
            this.groupBox_PUSHFEED.ResumeLayout(false);
            this.groupbox_TICKDATA.ResumeLayout(false);
            this.groupBox_SEARCH.ResumeLayout(false);
            this.groupBox_SEARCH.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBox_DEVID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox_ID;
        private System.Windows.Forms.TextBox textBox_PSWD;
        private System.Windows.Forms.Button button_LOGIN;
        private System.Windows.Forms.RadioButton radioButton_LANGUAGE1;
        private System.Windows.Forms.RadioButton radioButton_LANGUAGE2;
        private System.Windows.Forms.Label label_STATUS;
        private System.Windows.Forms.Label label_STATUS_TEXT;
        private System.Windows.Forms.Button button_BRANCHES;
        private System.Windows.Forms.Button button_COUNTRIES;
        private System.Windows.Forms.Button button_EXCHANGES;
        private System.Windows.Forms.GroupBox groupBox_DICT;
        private System.Windows.Forms.Button button_SECURITY;
        private System.Windows.Forms.GroupBox groupBox_LOGIN;
        private System.Windows.Forms.LinkLabel linkLabel_TP;
        private System.Windows.Forms.GroupBox groupBox_PUSHFEED;
        private System.Windows.Forms.Button button_STOPPUSH;
        private System.Windows.Forms.ListView listView_PUSH;
        private System.Windows.Forms.Button button_STARTPUSH;
        private System.Windows.Forms.ColumnHeader columnHeader_TIME;
        private System.Windows.Forms.ColumnHeader columnHeader_QUOTE;
        private System.Windows.Forms.ColumnHeader columnHeader_VOLUME;
        private System.Windows.Forms.GroupBox groupbox_TICKDATA;
        private System.Windows.Forms.Button button_EOD14;
        private System.Windows.Forms.Button button_PERIOD7;
        private System.Windows.Forms.Button button_PERIOD1;
        private System.Windows.Forms.Button button_TICK_TODAY_B_A;
        private System.Windows.Forms.Button button_TICK_TODAY;
        private System.Windows.Forms.GroupBox groupBox_SEARCH;
        private System.Windows.Forms.ComboBox comboBox_Searchtypes;
        private System.Windows.Forms.ComboBox comboBox_SecurityType;
        private System.Windows.Forms.TextBox textBox_SEARCHSTRING;
        private System.Windows.Forms.ComboBox comboBox_EXCHANGE;
        private System.Windows.Forms.Button button_SEARCH;
        private System.Windows.Forms.ListView lvErgebnisse;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
    }
}
