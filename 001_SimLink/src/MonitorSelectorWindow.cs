using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SimLink
{
    /// <summary>
    /// Dialog that draws every attached screen as a button, scaled to one tenth, so the operator
    /// can pick a monitor to stream. The chosen screen is left in selectedScreen, which stays null
    /// on Cancel.
    /// </summary>
    public class MonitorSelectorWindow : Form
    {
        /// <summary>
        /// Maps each layout button back to its screen, because the button is all that a click or
        /// the OK handler has to go on.
        /// </summary>
        Dictionary<Button, Screen> bounds = new Dictionary<Button, Screen>();

        public MonitorSelectorWindow(Screen currentlySelectedScreen)
        {
            InitializeComponent();

            Point maxLocation = new Point();

            foreach (Screen s in Screen.AllScreens)
            {
                Button b = new Button();
                // Screens left of or above the primary one have negative desktop coordinates. A
                // screen at X = -1920 lands at -192 here, and the pass below shifts it back into
                // view.
                b.Location = new Point(s.Bounds.X / 10, s.Bounds.Y / 10);
                bounds[b] = s;
                b.Width = s.Bounds.Width / 10;
                b.Height = s.Bounds.Height / 10;
                b.BackColor = Color.FromArgb(255, 250, 250, 250);
                // Pre-highlights the screen that is already in use and enables OK, so the operator
                // can confirm without clicking it again.
                if (s == currentlySelectedScreen)
                {
                    b.BackColor = Color.LightBlue;
                    button1.Enabled = true;
                }
                if (s.Primary)
                {
                    b.Text += "Primary";
                }
                b.Click += Button_Click;
                panel1.Controls.Add(b);
            }



            // dx and dy end up as the most negative X and Y among the buttons, negated. With
            // buttons at -192 and 0, dx becomes 192 and every button moves right by that amount,
            // so the leftmost one sits at 0.
            int dx = 0, dy = 0;
            foreach (Control c in panel1.Controls)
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
            foreach (Control c in panel1.Controls)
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
            // The panel is sized to the far right and bottom edges of the shifted buttons, and
            // OK/Cancel are placed 5 px below it.
            foreach (Control c in panel1.Controls)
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
            panel1.Width = maxLocation.X;
            panel1.Height = maxLocation.Y;
            button1.Location = new Point(button1.Location.X, panel1.Bounds.Bottom + 5);
            button2.Location = new Point(button2.Location.X, panel1.Bounds.Bottom + 5);
            this.Width = panel1.Width + 15;
            this.Height = panel1.Bounds.Bottom + button1.Height + 50;
            // Keeps the dialog usable when the screen layout is tiny. Note that the width jumps to
            // 500 rather than being clamped to 200.
            if (this.Width < 200)
                this.Width = 500;
            if (this.Height < 108)
                this.Height = 108;
        }

        public Screen selectedScreen;
        /// <summary>
        /// Selection is held only in the highlight colour: clear every button, then mark the one
        /// that was clicked.
        /// </summary>
        void Button_Click(object sender, EventArgs e)
        {
            foreach (Control c in panel1.Controls)
            {
                if (c is Button)
                {
                    c.BackColor = Color.FromArgb(255, 250, 250, 250);
                }
            }
            (sender as Button).BackColor = Color.LightBlue;
            button1.Enabled = true;
        }

        /// <summary>
        /// Reads the selection back by looking for the highlight colour. If several buttons
        /// matched, the last one in control order would win.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            foreach (Control c in panel1.Controls)
            {
                if (c is Button)
                {
                    Button b = (Button)c;
                    if (b.BackColor == Color.LightBlue)
                    {
                        selectedScreen = bounds[b];
                    }
                }
            }
            Close();
        }

        /// <summary>
        /// Closes without setting selectedScreen, so the caller sees null.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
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
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(12, 421);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(93, 421);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(525, 415);
            this.panel1.TabIndex = 2;
            // 
            // MonitorSelectorWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(537, 456);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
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
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Panel panel1;
    }
}
