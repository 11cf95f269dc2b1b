/*
 * Dialog that lists manikins found by discovery on the given IManikin and returns the chosen one's
 * IP address. Loading the form starts discovery and a one-second timer whose ticks refresh the
 * list from GetDiscoveryList; closing the form or pressing Connect stops both. On Connect, the
 * address is parsed out of the selected entry and stored in IPAddress, and the dialog closes with
 * DialogResult.OK. The close button carries DialogResult.Cancel and leaves IPAddress unset.
 */
using LaerdalSimulatorAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SimLink
{
    public class LLEAPLogin : Form
    {
        public string IPAddress;
        private Timer timer = new Timer();
        private IManikin manikin;

        public LLEAPLogin(IManikin manikin)
        {
            this.manikin = manikin;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            timer.Interval = 1000;
            timer.Tick += timer_Tick;
            // Called once directly so the list is refreshed at load instead of after the first
            // one-second interval.
            timer_Tick(null, null);
            timer.Start();
            manikin.StartDiscovery();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timer.Stop();
            manikin.StopDiscovery();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Syncs the list with the current discovery results without clearing it, so an existing
        /// selection survives refreshes. New entries are added, entries no longer reported are
        /// removed, and manikins without an address are skipped.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            var manikins = manikin.GetDiscoveryList();

            var newItems = new List<string>();
            listBox.BeginUpdate();
            foreach (var info in manikins)
            {
                if (info.AddressList.Count() > 0)
                {
                    var ip = info.AddressList.First().Item1;

                    var item = info.ComputerName + " (" + ip.ToString() + ")";
                    newItems.Add(item);

                    if (!listBox.Items.Contains(item))
                        listBox.Items.Add(item);
                }
            }

            // Removals are collected first because the Items collection cannot be changed while it
            // is being enumerated.
            var removeItems = new List<string>();
            foreach (string item in listBox.Items)
            {
                if (!newItems.Contains(item))
                    removeItems.Add(item);
            }

            foreach (var item in removeItems)
            {
                listBox.Items.Remove(item);
            }

            listBox.EndUpdate();
        }

        void LostConnection(bool shutdown)
        {
            MessageBox.Show("Connection to the simulation engine was lost" + (shutdown ? " because it shutdown" : ""));
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            var selectedValue = listBox.SelectedItem as string;
            if (selectedValue == null)
                return;

            this.timer.Stop();
            manikin.StopDiscovery();

            var ip = selectedValue.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries).Last();

            IPAddress = ip;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private System.Windows.Forms.ListBox listBox;
        private System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.Button closeButton;

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing )
            {
                timer.Dispose();
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        void InitializeComponent()
        {
            listBox = new System.Windows.Forms.ListBox();
            connectButton = new System.Windows.Forms.Button();
            closeButton = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // listBox
            // 
            listBox.FormattingEnabled = true;
            listBox.Location = new System.Drawing.Point(0, 0);
            listBox.Name = "listBox";
            listBox.Size = new System.Drawing.Size(328, 186);
            listBox.TabIndex = 0;
            // 
            // connectButton
            // 
            connectButton.Location = new System.Drawing.Point(172, 192);
            connectButton.Name = "connectButton";
            connectButton.Size = new System.Drawing.Size(75, 23);
            connectButton.TabIndex = 1;
            connectButton.Text = "&Connect";
            connectButton.UseVisualStyleBackColor = true;
            connectButton.Click += new EventHandler(this.connectButton_Click);
            // 
            // closeButton
            // 
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.Location = new System.Drawing.Point(253, 192);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(75, 23);
            closeButton.TabIndex = 2;
            closeButton.Text = "C&lose";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // LLEAPLogin
            // 
            this.AutoScaleDimensions  = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode        = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize           = new System.Drawing.Size(328, 222);
            this.Controls.Add(closeButton);
            this.Controls.Add(connectButton);
            this.Controls.Add(listBox);
            this.FormBorderStyle      = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox          = false;
            this.MinimizeBox          = false;
            this.Name                 = "LLEAPLogin";
            this.Text                 = "Select manikin";
            ResumeLayout(false);
        }
    }
}
