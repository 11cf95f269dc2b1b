/*
 * Dialog for choosing a culture code from a fixed list or deferring to the Windows language. The
 * caller reads selectedLanguage and overrideOperatingSystem after it closes. OK copies the
 * drop-down text into selectedLanguage only when the checkbox is cleared, and
 * overrideOperatingSystem follows each change of the checkbox. Cancel just closes and leaves
 * selectedLanguage as it was.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SimLink
{
    public class LanguageSelectorWindow : Form
    {
        public LanguageSelectorWindow(string selectedLanguage)
        {
            this.InitializeComponent();
            this.languageDropDown.Items.Add("de");
            this.languageDropDown.Items.Add("en-us");
            this.languageDropDown.Items.Add("es");
            this.languageDropDown.Items.Add("fr");
            this.languageDropDown.Items.Add("it");
            this.languageDropDown.Items.Add("ja");
            this.languageDropDown.Items.Add("ko");
            this.languageDropDown.Items.Add("nl");
            this.languageDropDown.Items.Add("pl");
            this.languageDropDown.Items.Add("pt-BR");
            this.languageDropDown.Items.Add("zh-CN");
            // A null language means the Windows default. The designer already sets Checked to
            // true, so this assignment raises no CheckedChanged and overrideOperatingSystem stays
            // false.
            if (selectedLanguage == null)
            {
                this.useDefaultWindowsLanguageCheckBox.Checked = true;
                return;
            }
            // Setting Checked to false raises CheckedChanged, which enables the drop-down, selects
            // the first entry and sets overrideOperatingSystem before the match below is applied.
            this.useDefaultWindowsLanguageCheckBox.Checked = false;
            int index = this.languageDropDown.Items.IndexOf(selectedLanguage);
            // A language not in the list, such as "sv", keeps the first entry selected.
            if (index > -1)
            {
                this.languageDropDown.SelectedIndex = index;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (!this.useDefaultWindowsLanguageCheckBox.Checked)
            {
                // The Text of a DropDownList combo is its selected entry, such as "pt-BR".
                this.selectedLanguage = this.languageDropDown.Text;
            }
            base.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void useDefaultWindowsLanguageCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking clears the selection; unchecking selects the first entry, "de", when
            // nothing was selected.
            if (this.useDefaultWindowsLanguageCheckBox.Checked)
            {
                this.languageDropDown.SelectedIndex = -1;
            }
            else if (this.languageDropDown.SelectedIndex == -1)
            {
                this.languageDropDown.SelectedIndex = 0;
            }
            this.languageDropDown.Enabled = !this.useDefaultWindowsLanguageCheckBox.Checked;
            this.overrideOperatingSystem = !this.useDefaultWindowsLanguageCheckBox.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.languageDropDown = new ComboBox();
            this.useDefaultWindowsLanguageCheckBox = new CheckBox();
            base.SuspendLayout();
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new global::System.Drawing.Point(12, 62);
            this.okButton.Name = "okButton";
            this.okButton.Size = new global::System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += this.okButton_Click;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new global::System.Drawing.Point(93, 62);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new global::System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += this.cancelButton_Click;
            this.languageDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
            this.languageDropDown.Enabled = false;
            this.languageDropDown.FormattingEnabled = true;
            this.languageDropDown.Location = new global::System.Drawing.Point(12, 35);
            this.languageDropDown.Name = "languageDropDown";
            this.languageDropDown.Size = new global::System.Drawing.Size(282, 21);
            this.languageDropDown.TabIndex = 2;
            this.useDefaultWindowsLanguageCheckBox.AutoSize = true;
            this.useDefaultWindowsLanguageCheckBox.Checked = true;
            this.useDefaultWindowsLanguageCheckBox.CheckState = CheckState.Checked;
            this.useDefaultWindowsLanguageCheckBox.Location = new global::System.Drawing.Point(12, 12);
            this.useDefaultWindowsLanguageCheckBox.Name = "useDefaultWindowsLanguageCheckBox";
            this.useDefaultWindowsLanguageCheckBox.Size = new global::System.Drawing.Size(185, 17);
            this.useDefaultWindowsLanguageCheckBox.TabIndex = 3;
            this.useDefaultWindowsLanguageCheckBox.Text = "Use default language in Windows";
            this.useDefaultWindowsLanguageCheckBox.UseVisualStyleBackColor = true;
            this.useDefaultWindowsLanguageCheckBox.CheckedChanged += this.useDefaultWindowsLanguageCheckBox_CheckedChanged;
            base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new global::System.Drawing.Size(306, 93);
            base.ControlBox = false;
            base.Controls.Add(this.useDefaultWindowsLanguageCheckBox);
            base.Controls.Add(this.languageDropDown);
            base.Controls.Add(this.cancelButton);
            base.Controls.Add(this.okButton);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "LanguageSelectorWindow";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Language Selection";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Stays the empty string unless OK was pressed with the checkbox cleared.
        /// </summary>
        public string selectedLanguage = "";

        public bool overrideOperatingSystem;

        private IContainer components;

        private Button okButton;

        private Button cancelButton;

        private ComboBox languageDropDown;

        private CheckBox useDefaultWindowsLanguageCheckBox;
    }
}
