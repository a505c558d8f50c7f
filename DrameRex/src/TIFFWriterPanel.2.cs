/*
 * A dialog that edits the settings of a TIFFWriter: filename text, compression, one multipage file
 * versus separate files, and whether to delete an existing file first. The caller passes the
 * writer to the constructor and can fill the controls with setValues. Save and Close copies the
 * control states back onto the writer's fields and closes. Close and Cancel close without touching
 * the writer. Editing the text re-runs validateInput, which enables Save only while the text has
 * no character from its blocked list.
 */
using System;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Forms;

namespace DrameRex
{
    public partial class TIFFWriterPanel : Form
    {
        private  TIFFWriter writer;

        public TIFFWriterPanel(TIFFWriter _writer)
        {
            InitializeComponent();

            this.writer = _writer;
           

            // The designer creates cmdSave disabled, so this first check is what enables it for
            // the initial empty text.
            validateInput();
        }


        /// <summary>
        /// Setting the text fires TextChanged and so re-validates. Checking rdMultipage clears
        /// rdSeperateFiles, which fires its handler to relabel the text box and enable the delete
        /// checkbox.
        /// </summary>
        public void setValues(string prependFilename, long compression, bool isMultipage, bool isDeleteFile)
        {
            txtPrependText.Text = prependFilename;

            // Must mirror CmdSaveClick: LZW maps to index 1, None to index 0. Any other
            // value leaves the combo selection as it was.
            switch(compression)
            {
                case (long)EncoderValue.CompressionLZW:
                    // LZW
                    cbCompression.SelectedIndex = 1;
                    break;

                case (long)EncoderValue.CompressionNone:
                    //none
                    cbCompression.SelectedIndex = 0;
                    break;
            }

            if (isMultipage)
            {
                rdMultipage.Checked = true;
            }
            else
            {
                rdSeperateFiles.Checked = true;
            }
            // The flag is set even while the checkbox is disabled in separate-files mode, and
            // CmdSaveClick still copies it to the writer.
            chkDeleteFirst.Checked = isDeleteFile;
        }

        
        void CmdCloseClick(object sender, System.EventArgs e)
        {
            this.Close();
        }

        void TxtPrependTextTextChanged(object sender, System.EventArgs e)
        {
            validateInput();
        }

        void validateInput()
        {
            bool validated = true;

            string txt = txtPrependText.Text;
                  
            // For example "scan_" passes, while "a/b" disables Save until the slash is removed.
            if  (txt.Contains(@"\") ||
                 txt.Contains(@"/") ||
                 txt.Contains(@"*") ||
                 txt.Contains(@":") ||
                 txt.Contains(@"?") ||
                 txt.Contains(@"<") ||
                 txt.Contains(@">") ||
                 txt.Contains("\"") ||
                 txt.Contains(@"|"))
            {
                validated = false;
                lblStatus.Text = "Text for prepending filename cannot contain \\ / * : ? < > \"  |";
            }
            
            cmdSave.Enabled = validated;
            
            if (validated)
            {
                lblStatus.Text = "All Parameters are OK";
                lblStatus.ForeColor = System.Drawing.Color.Blue;
            }
            else
            {
                lblStatus.ForeColor = System.Drawing.Color.Red;
            }
        }

        void CmdCancelClick(object sender, System.EventArgs e)
        {
            this.Close();
        }

        void CmdSaveClick(object sender, System.EventArgs e)
        {
            writer.prependFileName = txtPrependText.Text;

            // If nothing is selected (index -1), writer.compression keeps its previous value.
            switch (cbCompression.SelectedIndex)
            {
                case 0:
                    //none
                    writer.compression = (long)EncoderValue.CompressionNone;
                    break;

                case 1:
                    // LZW
                    writer.compression = (long)EncoderValue.CompressionLZW;
                    break;
            }

            writer.isMultipage = rdMultipage.Checked;
            writer.isDeleteFile = chkDeleteFirst.Checked;

            this.Close();
        }
        /// <summary>
        /// Only rdSeperateFiles is wired to this handler, but both radio buttons share one
        /// container, so checking either one changes rdSeperateFiles.Checked and runs it.
        /// </summary>
        void RdSeperateFilesCheckedChanged(object sender, System.EventArgs e)
        {
            if (rdSeperateFiles.Checked)
            {
                lblFileName.Text = "Prepend text to filename:";
                chkDeleteFirst.Enabled = false;
            }
            else
            {
                lblFileName.Text = "Output filename:";
                chkDeleteFirst.Enabled = true;
            }
        }
    }
}
