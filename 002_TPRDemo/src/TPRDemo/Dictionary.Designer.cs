namespace TAI_PAN.net_Example
{
    partial class Dictionary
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
            this.listView_X = new System.Windows.Forms.ListView();
            this.columnHeader_ID = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_NAME = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView_X
            // 
            this.listView_X.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_ID,
            this.columnHeader_NAME});
            this.listView_X.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_X.FullRowSelect = true;
            this.listView_X.GridLines = true;
            this.listView_X.HideSelection = false;
            this.listView_X.Location = new System.Drawing.Point(0, 0);
            this.listView_X.Name = "listView_X";
            this.listView_X.Size = new System.Drawing.Size(384, 361);
            this.listView_X.TabIndex = 0;
            this.listView_X.UseCompatibleStateImageBehavior = false;
            this.listView_X.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader_ID
            // 
            this.columnHeader_ID.Text = "Id";
            this.columnHeader_ID.Width = 80;
            // 
            // columnHeader_NAME
            // 
            this.columnHeader_NAME.Text = "Name";
            this.columnHeader_NAME.Width = 280;
            // 
            // Dictionary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 361);
            this.Controls.Add(this.listView_X);
            this.Name = "Dictionary";
            this.Text = "Dictionary";
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.ListView listView_X;
        private System.Windows.Forms.ColumnHeader columnHeader_ID;
        private System.Windows.Forms.ColumnHeader columnHeader_NAME;
    }
}
