/*
 * Shows a UcBase control inside a popup window and then returns it to where it was. The
 * constructor taking the control records its parent, location and size. OnShown docks the control
 * to fill the form, and closing the form or the control's OnCloseUserControl event puts the
 * recorded placement back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TestScrapingLauncher.Controlli;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher.Forms;

public partial class FrmBrowserPopup : RadForm
{
	private readonly Control _originalParent;
	private readonly Point _originalLocation;
	private readonly Size _originalSize;
	private readonly UcBase _uc;

	private void Inizializzazioni()
	{
		StartPosition = FormStartPosition.CenterScreen;
		WindowState = FormWindowState.Maximized;

		if (_uc != null)
			_uc.OnCloseUserControl += FrmBrowserPopup_OnCloseUcBase;
	}

	public FrmBrowserPopup()
	{
		InitializeComponent();
		Inizializzazioni();
	}

	public FrmBrowserPopup(UcBase uc)
	{
		// _uc must be assigned before Inizializzazioni, which subscribes to OnCloseUserControl
		// only when _uc is set.
		_uc = uc;

		InitializeComponent();
		Inizializzazioni();

		_originalParent = uc.Parent;
		_originalLocation = uc.Location;
		_originalSize = uc.Size;

		Text = "Browser";
		Size = new Size(1024, 768);
		StartPosition = FormStartPosition.CenterScreen;
		FormBorderStyle = FormBorderStyle.Sizable;
		FormClosing += OnPopupClosing;
	}

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		DoDock();
	}

	private void DoDock()
	{
		try
		{
			_uc.Parent = this;
			_uc.Dock = DockStyle.Fill;
			_uc.Visible = true;
		}
		catch (Exception)
		{
		}
	}

	private void OnPopupClosing(object sender, FormClosingEventArgs e)
	{
		DoUndock();
	}

	private void FrmBrowserPopup_OnCloseUcBase(object sender, EventArgs e)
	{
		DoUndock();

		// Close raises FormClosing, so DoUndock runs again with the same values.
		Close();
	}

	private void DoUndock()
	{
		try
		{
			_uc.Parent = _originalParent;
			_uc.Location = _originalLocation;
			_uc.Size = _originalSize;
			_uc.Visible = true;
		}
		catch (Exception)
		{
		}
	}
}
