using System.ComponentModel;
using System.Windows.Forms;

namespace TestScrapingLauncher.Forms;

partial class FrmBrowserPopup
{
	/// <summary>
	///  Required designer variable.
	/// </summary>
	private IContainer components = null;

	/// <summary>
	///  Clean up any resources being used.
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

	/// <summary>
	///  Required method for Designer support - do not modify
	///  the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		((ISupportInitialize)(this)).BeginInit();
		SuspendLayout();
		// 
		// FrmBrowserPopup
		// 
		AutoScaleBaseSize = new System.Drawing.Size(7, 15);
		AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(1199, 763);
		Name = "FrmBrowserPopup";
		Text = "FrmBrowserPopup";
		((ISupportInitialize)(this)).EndInit();
		ResumeLayout(false);
	}
}
