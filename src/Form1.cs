using System;
using System.Windows.Forms;
using Gma.UserActivityMonitor;


namespace RalbeTec
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();

            // Subscribing starts the library's global mouse hook, so moves outside this form also
            // raise the event; closing the form unsubscribes.
            HookManager.MouseMove += HookManager_MouseMove;
            FormClosed += (s, e) => HookManager.MouseMove -= HookManager_MouseMove;
        }

        void HookManager_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // OK is what a ShowDialog caller gets back.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
