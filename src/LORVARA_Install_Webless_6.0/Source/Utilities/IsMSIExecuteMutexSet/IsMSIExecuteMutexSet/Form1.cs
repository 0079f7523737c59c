/*
 * Displays the designer-built notice that another installation must finish first; clicking OK
 * closes the window.
 */
using System;
using System.Windows.Forms;

namespace IsMSIExecuteMutexSet
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
