namespace spalib.gui.scorecard
{
	partial class ScoreStrip
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ImageList imgLEDs;
		private System.Windows.Forms.ImageList imgButtons;
		private System.Windows.Forms.ToolTip toolTip1;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScoreStrip));
			this.imgLEDs = new System.Windows.Forms.ImageList(this.components);
			this.imgButtons = new System.Windows.Forms.ImageList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// imgLEDs
			// 
			this.imgLEDs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLEDs.ImageStream")));
			this.imgLEDs.TransparentColor = System.Drawing.Color.Transparent;
			this.imgLEDs.Images.SetKeyName(0, "greenLED.gif");
			this.imgLEDs.Images.SetKeyName(1, "yellowLED.gif");
			this.imgLEDs.Images.SetKeyName(2, "redLED.gif");
			this.imgLEDs.Images.SetKeyName(3, "GrayLED.png");
			// 
			// imgButtons
			// 
			this.imgButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgButtons.ImageStream")));
			this.imgButtons.TransparentColor = System.Drawing.Color.Transparent;
			this.imgButtons.Images.SetKeyName(0, "203-info.gif");
			this.imgButtons.Images.SetKeyName(1, "005-pen_0.gif");
			this.imgButtons.Images.SetKeyName(2, "Alert.png");
			// 
			// toolTip1
			// 
			this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			// 
			// ScoreStrip
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Name = "ScoreStrip";
			this.Size = new System.Drawing.Size(624, 26);
			this.Load += new System.EventHandler(this.ScoreStrip_Load);
			this.ResumeLayout(false);
		}
	}
}
