/*
 * Runs a client file update once when the window is first shown, and uses a timer to show shared
 * progress state until the update signals it has ended. The Shown handler runs the HTTP path when
 * the web service file list has rows, and the TCP path otherwise. Both paths run synchronously on
 * the UI thread. Progress text, bar values and the end flag live in static fields of
 * clsUpdClientPublic, which the update writes and the timer reads.
 */
using System;
using System.Windows.Forms;
using Jalnero.Lib.SvrUpdClient;
using Jalnero.Lib.Utility.FileHelper;

namespace Jalnero.Lib.BaseShareSec.ModuleBase.FileUpdateModule
{
    /// <summary>
    /// 更新窗口：显示进度并执行文件更新，完成后自动关闭
    /// </summary>
    public partial class frmUpdate : Form
    {
        public frmUpdate(string strArgs)
        {
            InitializeComponent();
        }

        private void frmUpdate_Shown(object sender, EventArgs e)
        {
            // The timer is started first so that its ticks mirror progress and close the form once
            // the end flag is set.
            timer1.Enabled = true;
            //更新在UI线程同步调用WebService，不能让其异步回调排入本窗口的消息队列
            System.Threading.SynchronizationContext scForm = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                //WebService有文件列表则走Http，否则走Tcp端口
                if (clsUpdClientPublic.mFileListXml.Rows.Count > 0)
                    clsUpdClientHttp.ClientFileUpdHttp();
                else
                    clsUpdClientTcp.ClientFileUpdTcp();
            }
            catch (Exception ex)
            {
                clsTxt.WriteLogTxt("", "DfClientLog.txt", "frmUpdate", ex.ToString());
                // Setting the end flag on failure lets the next timer tick close the window
                // instead of leaving it open.
                clsUpdClientPublic.mIsUpdateEnd = true;
            }
            finally
            {
                // The form's original context is restored in finally, whether the update succeeds
                // or throws.
                System.Threading.SynchronizationContext.SetSynchronizationContext(scForm);
            }
        }

        //更新进度条UI，更新完成后关闭窗口
        private void timer1_Tick(object sender, EventArgs e)
        {
            lblMsg1.Text = clsUpdClientPublic.lblMsg1_Text;
            lblMsg1.Visible = clsUpdClientPublic.lblMsg1_Visible;
            lblMsg2.Text = clsUpdClientPublic.lblMsg2_Text;
            // The maximum is floored at 1, so a shared maximum of 0 becomes 1.
            probar.Maximum = Math.Max(clsUpdClientPublic.probar_Maximum, 1);
            // The value is clamped into 0..Maximum, because ProgressBar rejects values outside
            // that range; with Maximum 100, a value of 150 gives 100 and -3 gives 0.
            probar.Value = Math.Min(Math.Max(clsUpdClientPublic.probar_Value, 0), probar.Maximum);
            if (clsUpdClientPublic.mIsUpdateEnd)
            {
                timer1.Enabled = false;
                this.Close();
            }
        }
    }
}
