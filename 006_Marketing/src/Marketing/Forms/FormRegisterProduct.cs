/*
 * Shows a modal license registration dialog and, once the user enters an activation code,
 * registers it and reloads the program's licensed configuration. Callers use EnterDialog rather
 * than ShowDialog. EnterDialog loads the license file, fills in the stored activation and machine
 * codes, builds a summary of the current license state from LauncherProgram flags, and then blocks
 * in ShowDialog. BtnOK_Click builds its own ConfigLoader on the same license path and checks the
 * typed code. On success it calls registSoft, refreshes LauncherProgram and the main window's
 * function configuration, and closes. BtnWay2_Click opens a contact web page through
 * Process.Start.
 */
using DevExpress.XtraEditors;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Shared;

namespace Marketing.Forms
{
    public partial class FormRegisterProduct : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Assigned in EnterDialog, so it is null until that method has run.
        /// </summary>
        private ColorMixerDialogHelper license;
        /// <summary>
        /// Only builds the controls; the memos are filled by EnterDialog, so a form shown any other
        /// way opens with empty fields.
        /// </summary>
        public FormRegisterProduct()
        {
            InitializeComponent();
        }
        public void EnterDialog()
        {
            // The helper gets this form both through its constructor and through frm, and
            // LoadLicenseFile runs before the ConfigLoader below is created.
            license = new ColorMixerDialogHelper(this, true);
            license.frm = this;
            license.LoadLicenseFile(this,true);
            // Nests four folder levels under the user data folder; for example, a UserDataFolder
            // of C:\U gives C:\U\Config\Data\RegistPath\LicencePath as the file path.
            string dataPath = Path.Combine(Path.Combine(Path.Combine(LauncherProgram.UserDataFolder,
                                "Config"),
                                "Data"),
                                "RegistPath");
            string licenseFilePath = Path.Combine(dataPath, "LicencePath");

            // The codes are copied into the memos only when isRegisted is true; otherwise both
            // code memos stay empty.
            ConfigLoader passer = new ConfigLoader(AccessLevel.Reader,licenseFilePath,LauncherProgram.AppDataFolderName);
            if (passer.isRegisted())
            {
                mmoActiveCode.Text = passer.activeCode;
                mmoMachineCode.Text = passer.GetMachineCode();
            }
            // Each block below appends its own lines independently, so several can appear
            // together; for example, IsEnabled and IsExpired both true yield three lines.
            StringBuilder sb = new StringBuilder();
            if (LauncherProgram.IsEnabled)
            {
                sb.Append("用户服务费期限内有效" + Environment.NewLine);
                sb.AppendFormat("服务截至日:{0}", LauncherProgram.FormatVersion + Environment.NewLine);
            }
            if (LauncherProgram.IsExpired)
            {
                sb.Append("导出功能已授权" + Environment.NewLine);
            }
            if (LauncherProgram.IsDataValid)
            {
                sb.Append("授权用户数为：" + Environment.NewLine);
                sb.AppendFormat("授权用户数:{0}人" + Environment.NewLine, LauncherProgram.StoredKey);
            }
            // FeatureFlags is compared with == against single values, so only an exact match adds
            // a line, and a combined value other than CombinedBits or AllBits adds nothing. Bit0
            // through Bit7 all add the same line.
            if (LauncherProgram.FeatureFlags == OptionFlags.None)
            {
                sb.Append("您的软件版本为标准版，软件有更新时可能无法使用标准版中的某些功能" + Environment.NewLine);
            }
            if(LauncherProgram.FeatureFlags == OptionFlags.Bit0)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit1)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit2)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit3)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit4)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit5)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit6)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit7)
            {
                sb.Append("客户方数量没有限制" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit8)
            {
                sb.Append("授权版本说明 10" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit9)
            {
                sb.Append("授权版本说明 11" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit10)
            {
                sb.Append("授权版本说明 12" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit11)
            {
                sb.Append("授权版本说明 13" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit12)
            {
                sb.Append("授权版本说明 14" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit13)
            {
                sb.Append("授权版本说明 15" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit14)
            {
                sb.Append("授权版本说明 16" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.CombinedBits)
            {
                sb.Append("授权版本说明 17" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit15)
            {
                sb.Append("授权版本说明 18" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit16)
            {
                sb.Append("授权版本说明 19" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit17)
            {
                sb.Append("授权版本说明 20" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit18)
            {
                sb.Append("授权版本说明 21" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit19)
            {
                sb.Append("授权版本说明 22" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit20)
            {
                sb.Append("授权版本说明 23" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit21)
            {
                sb.Append("授权版本说明 24" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit22)
            {
                sb.Append("授权版本说明 25" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit23)
            {
                sb.Append("授权版本说明 26" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit24)
            {
                sb.Append("授权版本说明 27" + Environment.NewLine);
            }
            if (LauncherProgram.FeatureFlags == OptionFlags.AllBits)
            {
                sb.Append("授权版本说明 28" + Environment.NewLine);
            }
            // Replaces the memo text; when no condition matched, the builder is empty and the memo
            // is left blank.
            mmoWayInfo.Text = sb.ToString();
            mmoWay1Title.Text = passer.mmoWay1Title;
            // clear runs before ShowDialog, which then blocks until the dialog closes through OK,
            // Cancel, or a DialogResult set in BtnOK_Click.
            passer.clear();
            ShowDialog();
        }
        private void BtnWay2_Click(object sender, EventArgs e)
        {
            // Starts the page with the system's default handler; this dialog stays open.
            Process.Start("http://www.vendor.example/contact.html");
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // The Trim check also treats whitespace-only input as empty. Setting DialogResult on a
            // modal form closes it, so an empty code closes the dialog with No and shows no
            // message.
            if (string.IsNullOrEmpty(mmoActiveCode.Text) || string.IsNullOrEmpty(mmoActiveCode.Text.Trim()))
            {
                this.DialogResult = DialogResult.No;
            }
            else
            {
                // Must match the path built in EnterDialog; otherwise the code is checked against
                // a different license file.
                string dataPath = Path.Combine(Path.Combine(Path.Combine(LauncherProgram.UserDataFolder,
                                "Config"),
                                "Data"),
                                "RegistPath");
                string licenseFilePath = Path.Combine(dataPath, "LicencePath");
                ConfigLoader passer = new ConfigLoader(AccessLevel.Reader,licenseFilePath, LauncherProgram.AppDataFolderName);
                // The typed text is assigned without trimming, and registState and IsDataValid are
                // read only after this assignment.
                passer.activeCode = mmoActiveCode.Text;

                // Any state other than None shows the message and returns, leaving the dialog open
                // so the user can correct the code.
                if (passer.registState != OptionFlags.None)
                {
                    XtraMessageBox.Show("授权码无效或过期！");
                    return;
                }
                else
                {
                    if (!passer.IsDataValid)
                    {
                        XtraMessageBox.Show("授权码无效，无法使用!");
                        return;
                    }
                    // Registration, clear, and the two reload calls run in this order, so the main
                    // window's function configuration is reloaded after LauncherProgram's
                    // preparation and before the restart message and Close.
                    bool registed = passer.registSoft();
                    passer.clear();
                    LauncherProgram.PrepareConfiguration();
                    LauncherProgram.MainWindow.LoadFuncConfig();
                    XtraMessageBox.Show("已登记成功，请重新启动系统!");
                    this.Close();
                }
            }
        }

    }
}
