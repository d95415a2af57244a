namespace LogoEditor
{
    partial class FormLogoTester
    {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip ToolTip1;
        private System.Windows.Forms.Button _CmdClose;
        private System.Windows.Forms.Timer _Timer1;
        private System.Windows.Forms.ColumnHeader __ListView1_ColumnHeader_0;
        private System.Windows.Forms.ColumnHeader __ListView1_ColumnHeader_1;
        private System.Windows.Forms.ColumnHeader __ListView1_ColumnHeader_2;
        private System.Windows.Forms.ColumnHeader __ListView1_ColumnHeader_3;
        private System.Windows.Forms.ListView _ListView1;
        private System.Windows.Forms.Button _CmdStop;
        private System.Windows.Forms.Label _LabelState;

        protected override void Dispose(bool Disposing)
        {
            if (Disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(Disposing);
        }

        public virtual System.Windows.Forms.Button CmdClose
        {
            get => _CmdClose;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler handler = this.CmdClose_Click;
                var commandButton = this._CmdClose;
                if (commandButton is not null)
                    commandButton.Click -= handler;
                this._CmdClose = value;
                commandButton = this._CmdClose;
                if (commandButton is not null)
                    commandButton.Click += handler;
            }
        }

        public virtual System.Windows.Forms.Timer Timer1
        {
            get => _Timer1;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler handler = this.Timer1_Tick;
                var timer = this._Timer1;
                if (timer is not null)
                    timer.Tick -= handler;
                this._Timer1 = value;
                timer = this._Timer1;
                if (timer is not null)
                    timer.Tick += handler;
            }
        }

        public virtual System.Windows.Forms.ColumnHeader _ListView1_ColumnHeader_0
        {
            get => __ListView1_ColumnHeader_0;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => __ListView1_ColumnHeader_0 = value;
        }

        public virtual System.Windows.Forms.ColumnHeader _ListView1_ColumnHeader_1
        {
            get => __ListView1_ColumnHeader_1;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => __ListView1_ColumnHeader_1 = value;
        }

        public virtual System.Windows.Forms.ColumnHeader _ListView1_ColumnHeader_2
        {
            get => __ListView1_ColumnHeader_2;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => __ListView1_ColumnHeader_2 = value;
        }

        public virtual System.Windows.Forms.ColumnHeader _ListView1_ColumnHeader_3
        {
            get => __ListView1_ColumnHeader_3;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => __ListView1_ColumnHeader_3 = value;
        }

        public virtual System.Windows.Forms.ListView ListView1
        {
            get => _ListView1;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _ListView1 = value;
        }

        public virtual System.Windows.Forms.Button CmdStop
        {
            get => _CmdStop;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler handler = this.CmdStop_Click;
                var commandButton = this._CmdStop;
                if (commandButton is not null)
                    commandButton.Click -= handler;
                this._CmdStop = value;
                commandButton = this._CmdStop;
                if (commandButton is not null)
                    commandButton.Click += handler;
            }
        }

        public virtual System.Windows.Forms.Label LabelState
        {
            get => _LabelState;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _LabelState = value;
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.CmdClose = new System.Windows.Forms.Button();
            this.Timer1 = new System.Windows.Forms.Timer(this.components);
            this.ListView1 = new System.Windows.Forms.ListView();
            this._ListView1_ColumnHeader_0 = new System.Windows.Forms.ColumnHeader();
            this._ListView1_ColumnHeader_1 = new System.Windows.Forms.ColumnHeader();
            this._ListView1_ColumnHeader_2 = new System.Windows.Forms.ColumnHeader();
            this._ListView1_ColumnHeader_3 = new System.Windows.Forms.ColumnHeader();
            this.CmdStop = new System.Windows.Forms.Button();
            this.LabelState = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //CmdClose
            //
            this.CmdClose.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.CmdClose.BackColor = System.Drawing.SystemColors.Control;
            this.CmdClose.Cursor = System.Windows.Forms.Cursors.Default;
            this.CmdClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.CmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CmdClose.Location = new System.Drawing.Point(404, 181);
            this.CmdClose.Name = "CmdClose";
            this.CmdClose.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.CmdClose.Size = new System.Drawing.Size(89, 24);
            this.CmdClose.TabIndex = 2;
            this.CmdClose.Text = "Close";
            this.CmdClose.UseVisualStyleBackColor = false;
            //
            //Timer1
            //
            this.Timer1.Enabled = true;
            this.Timer1.Interval = 10;
            //
            //ListView1
            //
            this.ListView1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.ListView1.BackColor = System.Drawing.SystemColors.Window;
            this.ListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this._ListView1_ColumnHeader_0, this._ListView1_ColumnHeader_1, this._ListView1_ColumnHeader_2, this._ListView1_ColumnHeader_3 });
            this.ListView1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ListView1.FullRowSelect = true;
            this.ListView1.GridLines = true;
            this.ListView1.LabelEdit = true;
            this.ListView1.Location = new System.Drawing.Point(8, 8);
            this.ListView1.Name = "ListView1";
            this.ListView1.Size = new System.Drawing.Size(485, 159);
            this.ListView1.TabIndex = 1;
            this.ListView1.UseCompatibleStateImageBehavior = false;
            this.ListView1.View = System.Windows.Forms.View.Details;
            //
            //_ListView1_ColumnHeader_0
            //
            this._ListView1_ColumnHeader_0.Text = "No";
            this._ListView1_ColumnHeader_0.Width = 40;
            //
            //_ListView1_ColumnHeader_1
            //
            this._ListView1_ColumnHeader_1.Text = "Name";
            this._ListView1_ColumnHeader_1.Width = 177;
            //
            //_ListView1_ColumnHeader_2
            //
            this._ListView1_ColumnHeader_2.Text = "State";
            this._ListView1_ColumnHeader_2.Width = 118;
            //
            //_ListView1_ColumnHeader_3
            //
            this._ListView1_ColumnHeader_3.Text = "Result";
            this._ListView1_ColumnHeader_3.Width = 471;
            //
            //CmdStop
            //
            this.CmdStop.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.CmdStop.BackColor = System.Drawing.SystemColors.Control;
            this.CmdStop.Cursor = System.Windows.Forms.Cursors.Default;
            this.CmdStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.CmdStop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CmdStop.Location = new System.Drawing.Point(295, 181);
            this.CmdStop.Name = "CmdStop";
            this.CmdStop.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.CmdStop.Size = new System.Drawing.Size(89, 24);
            this.CmdStop.TabIndex = 0;
            this.CmdStop.Text = "Stop";
            this.CmdStop.UseVisualStyleBackColor = false;
            //
            //LabelState
            //
            this.LabelState.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.LabelState.BackColor = System.Drawing.SystemColors.Control;
            this.LabelState.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelState.Cursor = System.Windows.Forms.Cursors.Default;
            this.LabelState.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.LabelState.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LabelState.Location = new System.Drawing.Point(8, 181);
            this.LabelState.Name = "LabelState";
            this.LabelState.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.LabelState.Size = new System.Drawing.Size(264, 24);
            this.LabelState.TabIndex = 3;
            this.LabelState.Text = "State: idle";
            //
            //FormLogoTester
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(504, 213);
            this.Controls.Add(this.CmdClose);
            this.Controls.Add(this.ListView1);
            this.Controls.Add(this.CmdStop);
            this.Controls.Add(this.LabelState);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(579, 145);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLogoTester";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Logo Editor - Test Result";
            this.ResumeLayout(false);
        }
    }
}
