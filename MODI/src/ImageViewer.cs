/*
 * A resizable window holding one PictureBox that fills it in Zoom mode, so an image passed to
 * setImage scales to fit and keeps its aspect ratio.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MODI {
    /// <summary>
    /// The window that shows a preview result.
    /// </summary>
    public class ImageViewer : Form {
        private System.ComponentModel.IContainer components;
        public ImageViewer() {
            InitializeComponent();
        }
        /// <summary>
        /// Replaces the shown image; the PictureBox repaints with the new one.
        /// </summary>
        public void setImage(Image img) {
            this.pbImage.Image = img;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        void InitializeComponent() {
            this.pbImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pbImage
            // 
            this.pbImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(800, 600);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbImage.TabIndex = 0;
            this.pbImage.TabStop = false;
            // 
            // ImageViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.pbImage);
            this.Name = "ImageViewer";
            this.Text = "ImageViewer";
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
        }
        PictureBox pbImage;
    }
}
