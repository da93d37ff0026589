using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Properties;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
   partial class UcSceltaFileEAnnoConVerifica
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

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary> 
      private void InitializeComponent()
      {
         rspAnno = new Telerik.WinControls.UI.RadSpinEditor();
         radLabel1 = new Telerik.WinControls.UI.RadLabel();
         cmdFileSelect = new TestScrapingLauncher.Controlli.TMaxRadButton();
         txtFileClpcMrDoc = new System.Windows.Forms.TextBox();
         lblSceltaFile = new Telerik.WinControls.UI.RadLabel();
         lblAvvisi = new Telerik.WinControls.UI.RadLabel();
         ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cmdAvanti).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cmdAnnulla).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cmdIndietro).BeginInit();
         ((System.ComponentModel.ISupportInitialize)rspAnno).BeginInit();
         ((System.ComponentModel.ISupportInitialize)radLabel1).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cmdFileSelect).BeginInit();
         ((System.ComponentModel.ISupportInitialize)lblSceltaFile).BeginInit();
         ((System.ComponentModel.ISupportInitialize)lblAvvisi).BeginInit();
         SuspendLayout();
         // 
         // rspAnno
         // 
         rspAnno.Location = new Point(21, 224);
         rspAnno.Name = "rspAnno";
         rspAnno.Size = new Size(100, 20);
         rspAnno.TabIndex = 160;
         // 
         // radLabel1
         // 
         radLabel1.Location = new Point(18, 204);
         radLabel1.Name = "radLabel1";
         radLabel1.Size = new Size(33, 18);
         radLabel1.TabIndex = 161;
         radLabel1.Text = "Anno";
         // 
         // cmdFileSelect
         // 
         cmdFileSelect.DisplayStyle = DisplayStyle.Text;
         cmdFileSelect.Image = Resources.icons8_file_24;
         cmdFileSelect.ImageAlignment = ContentAlignment.MiddleCenter;
         cmdFileSelect.Location = new Point(16, 170);
         cmdFileSelect.Name = "cmdFileSelect";
         cmdFileSelect.Size = new Size(32, 29);
         cmdFileSelect.SvgImagePos = null;
         cmdFileSelect.TabIndex = 163;
         ((RadButtonElement)cmdFileSelect.GetChildAt(0)).Image = Resources.icons8_file_24;
         ((RadButtonElement)cmdFileSelect.GetChildAt(0)).ImageAlignment = ContentAlignment.MiddleCenter;
         ((RadButtonElement)cmdFileSelect.GetChildAt(0)).DisplayStyle = DisplayStyle.Text;
         // 
         // txtFileClpcMrDoc
         // 
         txtFileClpcMrDoc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         txtFileClpcMrDoc.Enabled = false;
         txtFileClpcMrDoc.Location = new Point(55, 175);
         txtFileClpcMrDoc.Name = "txtFileClpcMrDoc";
         txtFileClpcMrDoc.Size = new Size(815, 23);
         txtFileClpcMrDoc.TabIndex = 162;
         // 
         // lblSceltaFile
         // 
         lblSceltaFile.Location = new Point(18, 151);
         lblSceltaFile.Name = "lblSceltaFile";
         lblSceltaFile.Size = new Size(281, 18);
         lblSceltaFile.TabIndex = 164;
         lblSceltaFile.Text = "Seleziona un tipo di file 'Lavori straordinari' o 'Mr. Doc.'";
         // 
         // lblAvvisi
         // 
         lblAvvisi.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         lblAvvisi.AutoSize = false;
         lblAvvisi.Location = new Point(21, 253);
         lblAvvisi.Name = "lblAvvisi";
         lblAvvisi.Size = new Size(871, 155);
         lblAvvisi.TabIndex = 165;
         lblAvvisi.Text = "Testo avvisi o errori";
         lblAvvisi.TextAlignment = ContentAlignment.TopLeft;
         // 
         // UcSceltaFileEAnnoConVerifica
         // 
         AutoScaleDimensions = new SizeF(7F, 15F);
         AutoScaleMode = AutoScaleMode.Font;
         Controls.Add(lblAvvisi);
         Controls.Add(cmdFileSelect);
         Controls.Add(txtFileClpcMrDoc);
         Controls.Add(lblSceltaFile);
         Controls.Add(rspAnno);
         Controls.Add(radLabel1);
         Name = "UcSceltaFileEAnnoConVerifica";
         Controls.SetChildIndex(radLabel1, 0);
         Controls.SetChildIndex(rspAnno, 0);
         Controls.SetChildIndex(lblSceltaFile, 0);
         Controls.SetChildIndex(txtFileClpcMrDoc, 0);
         Controls.SetChildIndex(cmdFileSelect, 0);
         Controls.SetChildIndex(lblAvvisi, 0);
         ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).EndInit();
         ((System.ComponentModel.ISupportInitialize)cmdAvanti).EndInit();
         ((System.ComponentModel.ISupportInitialize)cmdAnnulla).EndInit();
         ((System.ComponentModel.ISupportInitialize)cmdIndietro).EndInit();
         ((System.ComponentModel.ISupportInitialize)rspAnno).EndInit();
         ((System.ComponentModel.ISupportInitialize)radLabel1).EndInit();
         ((System.ComponentModel.ISupportInitialize)cmdFileSelect).EndInit();
         ((System.ComponentModel.ISupportInitialize)lblSceltaFile).EndInit();
         ((System.ComponentModel.ISupportInitialize)lblAvvisi).EndInit();
         ResumeLayout(false);
         PerformLayout();
      }
      #endregion
      private TMaxRadButton cmdFileSelect;
      private TextBox txtFileClpcMrDoc;
      private RadLabel lblAvvisi;
      private RadLabel lblSceltaFile;
      private RadSpinEditor rspAnno;
      protected RadLabel radLabel1;

   }
}
