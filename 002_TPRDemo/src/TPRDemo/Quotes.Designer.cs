namespace TAI_PAN.net_Example
{
    partial class Quotes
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
            this.listView_Quotes = new System.Windows.Forms.ListView();
            this.columnHeader_TIME = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_OPEN = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_HIGH = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_LOW = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_CLOSE = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_VOLUME = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView_Quotes
            // 
            this.listView_Quotes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_TIME,
            this.columnHeader_OPEN,
            this.columnHeader_HIGH,
            this.columnHeader_LOW,
            this.columnHeader_CLOSE,
            this.columnHeader_VOLUME});
            this.listView_Quotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_Quotes.FullRowSelect = true;
            this.listView_Quotes.GridLines = true;
            this.listView_Quotes.HideSelection = false;
            this.listView_Quotes.Location = new System.Drawing.Point(0, 0);
            this.listView_Quotes.Name = "listView_Quotes";
            this.listView_Quotes.Size = new System.Drawing.Size(624, 441);
            this.listView_Quotes.TabIndex = 0;
            this.listView_Quotes.UseCompatibleStateImageBehavior = false;
            this.listView_Quotes.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader_TIME
            // 
            this.columnHeader_TIME.Text = "Time";
            this.columnHeader_TIME.Width = 140;
            // 
            // columnHeader_OPEN
            // 
            this.columnHeader_OPEN.Text = "Open";
            this.columnHeader_OPEN.Width = 90;
            // 
            // columnHeader_HIGH
            // 
            this.columnHeader_HIGH.Text = "High";
            this.columnHeader_HIGH.Width = 90;
            // 
            // columnHeader_LOW
            // 
            this.columnHeader_LOW.Text = "Low";
            this.columnHeader_LOW.Width = 90;
            // 
            // columnHeader_CLOSE
            // 
            this.columnHeader_CLOSE.Text = "Close";
            this.columnHeader_CLOSE.Width = 90;
            // 
            // columnHeader_VOLUME
            // 
            this.columnHeader_VOLUME.Text = "Volume";
            this.columnHeader_VOLUME.Width = 90;
            // 
            // Quotes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Controls.Add(this.listView_Quotes);
            this.Name = "Quotes";
            this.Text = "Quotes";
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.ListView listView_Quotes;
        private System.Windows.Forms.ColumnHeader columnHeader_TIME;
        private System.Windows.Forms.ColumnHeader columnHeader_OPEN;
        private System.Windows.Forms.ColumnHeader columnHeader_HIGH;
        private System.Windows.Forms.ColumnHeader columnHeader_LOW;
        private System.Windows.Forms.ColumnHeader columnHeader_CLOSE;
        private System.Windows.Forms.ColumnHeader columnHeader_VOLUME;
    }
}
