/*
 * Shows a small window with the final score in a text box and a button that opens a web page.
 */
using System;
using System.Windows.Forms;

namespace Gra_Branotor
{
    public class ThanksForm : Form
    {
        private System.Windows.Forms.Button button1;
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.TextBox textBox1;

        /// <summary>
        /// The score text is set after InitializeComponent, because textBox1 only exists once that
        /// method has created it.
        /// </summary>
        public ThanksForm(int score)
        {
            InitializeComponent();
            textBox1.Text = "Twój wynik to: " + score;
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
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(13, 13);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(259, 20);
            this.textBox1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(13, 40);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(259, 34);
            this.button1.TabIndex = 1;
            this.button1.Text = "Odwiedź forum.example!";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ThanksForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 86);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.Name = "ThanksForm";
            this.Text = "Dzięki za grę!";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Process.Start with a web address opens it in the system's default handler, normally a
        /// browser.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(@"http://forum.example/members/player");
        }

        #endregion
    }
}
