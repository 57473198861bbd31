/*
 * Modal prompt telling the user a newer version exists; Download opens the update page in the
 * default browser with the running assembly version attached, and Later cancels.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;


namespace Jalvefen.Outlook.Modules.Common
{
	public class UpdateAvailableForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private PictureBox pictureBox1;
		private Label label1;
		private Button downloadButton;
		private Button laterButton;

		public UpdateAvailableForm()
		{
			InitializeComponent();
		}

		private void LaterButtonClicked(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void DownloadButtonClicked(object sender, EventArgs e)
		{
			// A failure to start the browser is swallowed, so the dialog still closes with OK
			// either way.
			try
			{
				string assemblyVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				System.Diagnostics.Process.Start(
					"http://www.product-updates.example?v=" + assemblyVer);
			}
			catch
			{
			}

			DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region WINFORMS CONTROL DESIGNER

		private void InitializeComponent()
		{
			this.pictureBox1 = new PictureBox();
			this.label1 = new Label();
			this.downloadButton = new Button();
			this.laterButton = new Button();

			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// pictureBox1
			this.pictureBox1.Image = global::Jalvefen.Outlook.Modules.Common.Resources.ss_large;
			this.pictureBox1.Location = new Point(12, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(32, 32);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// label1
			this.label1.AutoSize = true;
			this.label1.Location = new Point(66, 21);
			this.label1.Name = "label1";
			this.label1.Size = new Size(375, 13);
			this.label1.TabIndex = 1;
			this.label1.Text =
				"A new version of SlickSchedule is available for download.  Download update?";
			// downloadButton
			this.downloadButton.DialogResult = DialogResult.Cancel;
			this.downloadButton.Location = new Point(155, 56);
			this.downloadButton.Name = "downloadButton";
			this.downloadButton.Size = new Size(75, 23);
			this.downloadButton.TabIndex = 2;
			this.downloadButton.Text = "&Download";
			this.downloadButton.UseVisualStyleBackColor = true;
			this.downloadButton.Click += new EventHandler(this.DownloadButtonClicked);
			// laterButton
			this.laterButton.DialogResult = DialogResult.Cancel;
			this.laterButton.Location = new Point(236, 56);
			this.laterButton.Name = "laterButton";
			this.laterButton.Size = new Size(75, 23);
			this.laterButton.TabIndex = 3;
			this.laterButton.Text = "&Later";
			this.laterButton.UseVisualStyleBackColor = true;
			this.laterButton.Click += new EventHandler(this.LaterButtonClicked);
			// UpdateAvailableForm
			this.AcceptButton = this.downloadButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.laterButton;
			this.ClientSize = new Size(466, 91);
			this.Controls.Add(this.laterButton);
			this.Controls.Add(this.downloadButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateAvailableForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Update Available";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
