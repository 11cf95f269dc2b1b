/*
 * A dialog that draws each connected screen as a button scaled to one tenth of its desktop bounds,
 * laid out as the screens are arranged, and lets the user pick one. The constructor builds the
 * buttons, shifts them so none has a negative coordinate, then sizes the panel, the OK and Cancel
 * buttons and the form to fit. The current choice is held only in a button's LightBlue back color;
 * OK maps that button back to its Screen through buttonScreens and stores it in selectedScreen,
 * while Cancel leaves selectedScreen unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SimLink
{
    public class MonitorSelectorWindow : Form
    {
        /// <summary>
        /// Maps each generated screen button to the screen it stands for; read by okButton_Click.
        /// </summary>
        Dictionary<Button, Screen> buttonScreens = new Dictionary<Button, Screen>();

        public MonitorSelectorWindow(Screen currentlySelectedScreen)
        {
            InitializeComponent();

            Point maxLocation = new Point();

            foreach (Screen s in Screen.AllScreens)
            {
                Button b = new Button();
                // Example: a screen whose bounds start at X = -1920 and are 1920 wide gets a
                // button at X = -192 that is 192 wide.
                b.Location = new Point(s.Bounds.X / 10, s.Bounds.Y / 10);
                buttonScreens[b] = s;
                b.Width = s.Bounds.Width / 10;
                b.Height = s.Bounds.Height / 10;
                b.BackColor = Color.FromArgb(255, 250, 250, 250);
                // The screen passed in starts highlighted with OK enabled; otherwise OK stays
                // disabled until a button is clicked.
                if (s == currentlySelectedScreen)
                {
                    b.BackColor = Color.LightBlue;
                    okButton.Enabled = true;
                }
                if (s.Primary)
                {
                    b.Text += "Primary";
                }
                b.Click += Button_Click;
                screenPanel.Controls.Add(b);
            }



            // dx and dy end up as the size of the most negative X and Y; e.g. buttons at X = -192
            // and X = 0 give dx = 192, shifting them to 192 and 0. Starting at 0 leaves layouts
            // without negative coordinates unmoved.
            int dx = 0, dy = 0;
            foreach (Control c in screenPanel.Controls)
            {
                if (c is Button)
                {
                    Button b = (Button)c;
                    if (b.Location.X < -dx)
                        dx = -b.Location.X;
                    if (b.Location.Y < -dy)
                        dy = -b.Location.Y;
                }
            }
            foreach (Control c in screenPanel.Controls)
            {
                if (c is Button)
                {
                    Button b = (Button)c;
                    Point p = b.Location;
                    p.X += dx;
                    p.Y += dy;
                    b.Location = p;
                }
            }
            // After shifting, the furthest right and bottom edges give the panel size.
            foreach (Control c in screenPanel.Controls)
            {
                if (c is Button)
                {
                    Button b = (Button)c;
                    if (b.Bounds.Right > maxLocation.X)
                        maxLocation.X = b.Bounds.Right;
                    if (b.Bounds.Bottom > maxLocation.Y)
                        maxLocation.Y = b.Bounds.Bottom;
                }
            }
            screenPanel.Width = maxLocation.X;
            screenPanel.Height = maxLocation.Y;
            okButton.Location = new Point(okButton.Location.X, screenPanel.Bounds.Bottom + 5);
            cancelButton.Location = new Point(cancelButton.Location.X, screenPanel.Bounds.Bottom + 5);
            // A width under 200 becomes 500, not 200, while a height under 108 is raised to
            // exactly 108.
            this.Width = screenPanel.Width + 15;
            this.Height = screenPanel.Bounds.Bottom + okButton.Height + 50;
            if (this.Width < 200)
                this.Width = 500;
            if (this.Height < 108)
                this.Height = 108;
        }

        public Screen selectedScreen;
        /// <summary>
        /// Resets every button in the panel to off-white and highlights only the clicked one, so at
        /// most one screen is LightBlue; OK and Cancel sit outside the panel and keep their colors.
        /// </summary>
        void Button_Click(object sender, EventArgs e)
        {
            foreach (Control c in screenPanel.Controls)
            {
                if (c is Button)
                {
                    c.BackColor = Color.FromArgb(255, 250, 250, 250);
                }
            }
            (sender as Button).BackColor = Color.LightBlue;
            okButton.Enabled = true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The highlighted button is the selection; since okButton has DialogResult.OK, the
            // dialog returns OK as it closes.
            foreach (Control c in screenPanel.Controls)
            {
                if (c is Button)
                {
                    Button b = (Button)c;
                    if (b.BackColor == Color.LightBlue)
                    {
                        selectedScreen = buttonScreens[b];
                    }
                }
            }
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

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
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.screenPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(12, 421);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(93, 421);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // screenPanel
            // 
            this.screenPanel.BackColor = System.Drawing.Color.White;
            this.screenPanel.Location = new System.Drawing.Point(0, 0);
            this.screenPanel.Name = "screenPanel";
            this.screenPanel.Size = new System.Drawing.Size(525, 415);
            this.screenPanel.TabIndex = 2;
            // 
            // MonitorSelectorWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(537, 456);
            this.ControlBox = false;
            this.Controls.Add(this.screenPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitorSelectorWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Monitor Selection";
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel screenPanel;
    }
}
