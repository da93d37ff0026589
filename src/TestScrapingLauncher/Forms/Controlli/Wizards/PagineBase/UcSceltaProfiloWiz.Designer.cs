using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Properties;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
   partial class UcSceltaProfiloWiz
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
         radLabel1 = new Telerik.WinControls.UI.RadLabel();
         lstProfili = new Telerik.WinControls.UI.RadListView();
         ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cmdAvanti).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cmdAnnulla).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cmdIndietro).BeginInit();
         ((System.ComponentModel.ISupportInitialize)radLabel1).BeginInit();
         ((System.ComponentModel.ISupportInitialize)lstProfili).BeginInit();
         SuspendLayout();
         // 
         // radLabel1
         // 
         radLabel1.Location = new Point(16, 238);
         radLabel1.Name = "radLabel1";
         radLabel1.Size = new Size(133, 21);
         radLabel1.TabIndex = 135;
         radLabel1.Text = "Scegli il profilo utente";
         // 
         // lstProfili
         // 
         lstProfili.AllowArbitraryItemHeight = true;
         lstProfili.AllowDragDrop = false;
         lstProfili.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         lstProfili.EnableAlternatingRowColor = true;
         lstProfili.ItemHeight = 40;
         lstProfili.ItemSize = new Size(161, 40);
         lstProfili.ItemSpacing = -1;
         lstProfili.Location = new Point(16, 267);
         lstProfili.Name = "lstProfili";
         lstProfili.Size = new Size(896, 544);
         lstProfili.TabIndex = 133;
         // 
         // UcSceltaProfiloWiz
         // 
         AutoScaleDimensions = new SizeF(7F, 15F);
         AutoScaleMode = AutoScaleMode.Font;
         Controls.Add(lstProfili);
         Controls.Add(radLabel1);
         Name = "UcSceltaProfiloWiz";
         Controls.SetChildIndex(radLabel1, 0);
         Controls.SetChildIndex(lstProfili, 0);
         ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).EndInit();
         ((System.ComponentModel.ISupportInitialize)cmdAvanti).EndInit();
         ((System.ComponentModel.ISupportInitialize)cmdAnnulla).EndInit();
         ((System.ComponentModel.ISupportInitialize)cmdIndietro).EndInit();
         ((System.ComponentModel.ISupportInitialize)radLabel1).EndInit();
         ((System.ComponentModel.ISupportInitialize)lstProfili).EndInit();
         ResumeLayout(false);
         PerformLayout();
      }
      #endregion
      private RadLabel radLabel1;
      private RadListView lstProfili;

   }
}
