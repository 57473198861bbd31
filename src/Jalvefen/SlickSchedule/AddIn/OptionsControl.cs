/*
 * Outlook options page that shows the add-in version, a link and, for pre-release builds, the
 * release name, plus a startup update-check setting and a manual check button. Load gets the
 * hosting page site by reflection and builds a fresh settings object. It then either shows the
 * update controls or hides them. Ticking the checkbox sets the dirty flag and notifies the site,
 * and Apply copies the checkbox into the settings.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Jalvefen.SlickSchedule.AddIn.Properties;
using Jalvefen.SlickSchedule.Common.Runtime;
using Jalvefen.SlickSchedule.Common.Settings;
using Jalvefen.SlickSchedule.Common.Updates;

namespace Jalvefen.SlickSchedule.AddIn
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    [ComVisible(true)]
    public class OptionsControl : UserControl, Outlook.PropertyPage
    {
        /// <summary>
        /// Created in Load, and Apply writes to it, so Apply relies on Load having run first.
        /// </summary>
        private SlickScheduleSettings settings;
        private bool dirty;
        private Outlook.PropertyPageSite pageSite;
        private IUpdateService updateService;
        private IRuntimeDetails runtimeDetails;

        private IContainer components = null;
        private PictureBox pictureBox1;
        private Label label2;
        private LinkLabel emailLabel;
        private LinkLabel linkLabel1;
        private Label titleLabel;
        private CheckBox alwaysCheck;
        private Button checkForUpdates;
        private Label preReleaseName;
        private FlowLayoutPanel flowLayoutPanel1;

        public OptionsControl()
        {
            InitializeComponent();
        }

        public OptionsControl(IUpdateService updateService, IRuntimeDetails runtimeDetails) : this()
        {
            if (updateService == null) throw new System.ArgumentNullException("updateService");
            if (runtimeDetails == null) throw new System.ArgumentNullException("runtimeDetails");

            this.updateService = updateService;
            this.runtimeDetails = runtimeDetails;
        }

        /// <summary>
        /// Outlook reads the page tab caption through this dispatch id.
        /// </summary>
        [DispId(-518)]
        public string PageCaption => "SlickSchedule Options";

        public void Apply()
        {
            settings.CheckForUpdates = alwaysCheck.Checked;
        }

        public bool Dirty => dirty;

        public void GetPageInfo(ref string HelpFile, ref int HelpContext)
        {
            HelpFile = "";
            HelpContext = 0;
        }
        
        private void OptionsControl_Load(object sender, System.EventArgs e)
        {
            titleLabel.Text = $"SlickSchedule for Microsoft Outlook, v{Assembly.GetExecutingAssembly().GetName().Version.ToString()}";
            pageSite = GetSiteUsingReflection();

            settings = new SlickScheduleSettings();

            // A null or empty pre-release name means a normal release, which keeps the update
            // controls visible.
            if (string.IsNullOrEmpty(runtimeDetails.PreReleaseName))
            {
                // Detaching the handler while the saved value is loaded keeps the page from
                // turning dirty before the user touches it.
                alwaysCheck.CheckedChanged -= alwaysCheck_CheckedChanged;
                alwaysCheck.Checked = settings.CheckForUpdates;
                alwaysCheck.CheckedChanged += alwaysCheck_CheckedChanged;

                preReleaseName.Visible = false;
                return;
            }

            alwaysCheck.Visible = false;
            checkForUpdates.Visible = false;
            // For example, a release name of beta appears as BETA.
            preReleaseName.Text = runtimeDetails.PreReleaseName.ToUpper();
        }

        /// <summary>
        /// Any failure to start the browser is swallowed, so a click then does nothing rather than
        /// throwing.
        /// </summary>
        private void linkLabel1_Click(object sender, System.EventArgs e)
        {
            try
            {
                Process.Start("http://www.calendar-tool.example");
            }
            catch (System.Exception)
            {
            }
        }

        private void alwaysCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            dirty = true;
            pageSite.OnStatusChange();
        }

        /// <summary>
        /// Asks the internal WinForms IOleObject interface for this control's client site, which
        /// Outlook supplies when it hosts the page. The as-cast gives null if that site is not a
        /// property page site.
        /// </summary>
        private Outlook.PropertyPageSite GetSiteUsingReflection()
        {
            // Derives the System.Windows.Forms path from mscorlib's location in the same framework
            // folder, so the internal type can be loaded by its qualified name.
            var fullName = AssemblyName.GetAssemblyName(typeof(object).Assembly.CodeBase.Replace("mscorlib.dll", "System.Windows.Forms.dll").Replace("file:///","")).FullName;
            var unsafeNativeMethodsInstanceType = System.Type.GetType(System.Reflection.Assembly.CreateQualifiedName(fullName, "System.Windows.Forms.UnsafeNativeMethods"));
            var oleObjectType = unsafeNativeMethodsInstanceType.GetNestedType("IOleObject");
            var getClientSiteMethodInfo = oleObjectType.GetMethod("GetClientSite");
            return getClientSiteMethodInfo.Invoke(this, null) as Outlook.PropertyPageSite;
        }
        /// <summary>
        /// The wait cursor is restored in finally whether the check succeeds or fails, and any
        /// failure only shows a message box.
        /// </summary>
        private void checkForUpdates_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                updateService.CheckForUpdates();
            }
            catch (System.Exception)
            {
                MessageBox.Show(this, "There was an error checking for udpates.");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.emailLabel = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.alwaysCheck = new System.Windows.Forms.CheckBox();
            this.checkForUpdates = new System.Windows.Forms.Button();
            this.preReleaseName = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Jalvefen.SlickSchedule.AddIn.Properties.Resources.logomedium;
            this.pictureBox1.Location = new System.Drawing.Point(26, 23);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 90);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(214, 23);
            this.label2.TabIndex = 3;
            this.label2.Text = "© 2017 WelvaTor, LLC";
            // 
            // emailLabel
            // 
            this.emailLabel.Location = new System.Drawing.Point(0, 0);
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Size = new System.Drawing.Size(100, 23);
            this.emailLabel.TabIndex = 5;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(3, 46);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(185, 23);
            this.linkLabel1.TabIndex = 4;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "www.calendar-tool.example";
            this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new System.Drawing.Point(3, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(280, 23);
            this.titleLabel.TabIndex = 6;
            this.titleLabel.Text = "SlickSchedule for Microsoft Outlook";
            // 
            // alwaysCheck
            // 
            this.alwaysCheck.AutoSize = true;
            this.alwaysCheck.Location = new System.Drawing.Point(3, 112);
            this.alwaysCheck.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.alwaysCheck.Name = "alwaysCheck";
            this.alwaysCheck.Size = new System.Drawing.Size(255, 27);
            this.alwaysCheck.TabIndex = 7;
            this.alwaysCheck.Text = "check for updates on startup";
            this.alwaysCheck.UseVisualStyleBackColor = true;
            this.alwaysCheck.CheckedChanged += new System.EventHandler(this.alwaysCheck_CheckedChanged);
            // 
            // checkForUpdates
            // 
            this.checkForUpdates.AutoSize = true;
            this.checkForUpdates.Location = new System.Drawing.Point(50, 145);
            this.checkForUpdates.Margin = new System.Windows.Forms.Padding(50, 3, 3, 3);
            this.checkForUpdates.Name = "checkForUpdates";
            this.checkForUpdates.Size = new System.Drawing.Size(160, 33);
            this.checkForUpdates.TabIndex = 8;
            this.checkForUpdates.Text = "&Check for Updates";
            this.checkForUpdates.UseVisualStyleBackColor = true;
            this.checkForUpdates.Click += new System.EventHandler(this.checkForUpdates_Click);
            // 
            // preReleaseName
            // 
            this.preReleaseName.AutoSize = true;
            this.preReleaseName.Location = new System.Drawing.Point(3, 69);
            this.preReleaseName.Name = "preReleaseName";
            this.preReleaseName.Size = new System.Drawing.Size(157, 23);
            this.preReleaseName.TabIndex = 9;
            this.preReleaseName.Text = "PRERELEASE NAME";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.titleLabel);
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Controls.Add(this.linkLabel1);
            this.flowLayoutPanel1.Controls.Add(this.preReleaseName);
            this.flowLayoutPanel1.Controls.Add(this.alwaysCheck);
            this.flowLayoutPanel1.Controls.Add(this.checkForUpdates);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(132, 23);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(499, 256);
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // OptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.emailLabel);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OptionsControl";
            this.Size = new System.Drawing.Size(679, 309);
            this.Load += new System.EventHandler(this.OptionsControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
