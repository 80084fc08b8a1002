namespace IMClient.OA.controls
{
    partial class ChatForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChatForm));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.browser = new System.Windows.Forms.WebBrowser();
            this.dmButton1 = new DMSkin.Controls.DMButton();
            this.extBrowser = new System.Windows.Forms.WebBrowser();
            this.dmButton2 = new DMSkin.Controls.DMButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textarea = new System.Windows.Forms.RichTextBox();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.dmLabel5 = new DMSkin.Controls.DMLabel();
            this.face = new System.Windows.Forms.PictureBox();
            this.fontColor = new System.Windows.Forms.PictureBox();
            this.fontUnderline = new System.Windows.Forms.PictureBox();
            this.fontItalic = new System.Windows.Forms.PictureBox();
            this.fontBold = new System.Windows.Forms.PictureBox();
            this.fontSize = new System.Windows.Forms.ComboBox();
            this.fontFamily = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dmLabel4 = new DMSkin.Controls.DMLabel();
            this.dmLabel3 = new DMSkin.Controls.DMLabel();
            this.dmLabel2 = new DMSkin.Controls.DMLabel();
            this.dmLabel1 = new DMSkin.Controls.DMLabel();
            this.photo = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.downloadBrowser = new System.Windows.Forms.WebBrowser();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.mp3SoundCapture = new Istrib.Sound.Mp3SoundCapture(this.components);
            this.historyBrowser = new System.Windows.Forms.WebBrowser();
            this.panel3 = new System.Windows.Forms.Panel();
            this.dmButton3 = new DMSkin.Controls.DMButton();
            this.cutBtn = new System.Windows.Forms.PictureBox();
            this.panel2.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.face)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontUnderline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontItalic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontBold)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.photo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cutBtn)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            // 
            // browser
            // 
            this.browser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browser.Location = new System.Drawing.Point(8, 127);
            this.browser.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.browser.MinimumSize = new System.Drawing.Size(20, 20);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(571, 312);
            this.browser.TabIndex = 20;
            // 
            // dmButton1
            // 
            this.dmButton1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.dmButton1.BackColor = System.Drawing.Color.Transparent;
            this.dmButton1.DM_DisabledColor = System.Drawing.Color.Empty;
            this.dmButton1.DM_DownColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(138)))), ((int)(((byte)(193)))));
            this.dmButton1.DM_MoveColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(138)))), ((int)(((byte)(193)))));
            this.dmButton1.DM_NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(154)))), ((int)(((byte)(218)))));
            this.dmButton1.DM_Radius = 1;
            this.dmButton1.ForeColor = System.Drawing.Color.White;
            this.dmButton1.Image = null;
            this.dmButton1.Location = new System.Drawing.Point(3, 2);
            this.dmButton1.Name = "dmButton1";
            this.dmButton1.Size = new System.Drawing.Size(90, 39);
            this.dmButton1.TabIndex = 26;
            this.dmButton1.Text = "关闭";
            this.dmButton1.UseVisualStyleBackColor = false;
            this.dmButton1.Click += new System.EventHandler(this.dmButton1_Click);
            // 
            // extBrowser
            // 
            this.extBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.extBrowser.Location = new System.Drawing.Point(586, 127);
            this.extBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.extBrowser.Name = "extBrowser";
            this.extBrowser.ScrollBarsEnabled = false;
            this.extBrowser.Size = new System.Drawing.Size(206, 470);
            this.extBrowser.TabIndex = 23;
            // 
            // dmButton2
            // 
            this.dmButton2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.dmButton2.BackColor = System.Drawing.Color.Transparent;
            this.dmButton2.DM_DisabledColor = System.Drawing.Color.Empty;
            this.dmButton2.DM_DownColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(154)))), ((int)(((byte)(218)))));
            this.dmButton2.DM_MoveColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(154)))), ((int)(((byte)(218)))));
            this.dmButton2.DM_NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(154)))), ((int)(((byte)(218)))));
            this.dmButton2.DM_Radius = 1;
            this.dmButton2.ForeColor = System.Drawing.Color.White;
            this.dmButton2.Image = null;
            this.dmButton2.Location = new System.Drawing.Point(99, 2);
            this.dmButton2.Name = "dmButton2";
            this.dmButton2.Size = new System.Drawing.Size(90, 39);
            this.dmButton2.TabIndex = 27;
            this.dmButton2.Text = "发送";
            this.dmButton2.UseVisualStyleBackColor = false;
            this.dmButton2.Click += new System.EventHandler(this.dmButton2_Click);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.textarea);
            this.panel2.Location = new System.Drawing.Point(8, 483);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(571, 114);
            this.panel2.TabIndex = 28;
            // 
            // textarea
            // 
            this.textarea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textarea.BackColor = System.Drawing.Color.White;
            this.textarea.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textarea.Location = new System.Drawing.Point(7, 7);
            this.textarea.MaxLength = 65535;
            this.textarea.Name = "textarea";
            this.textarea.Size = new System.Drawing.Size(557, 100);
            this.textarea.TabIndex = 1;
            this.textarea.Text = "";
            this.textarea.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textarea_KeyDown_1);
            // 
            // panel5
            // 
            this.panel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.panel5.BackgroundImage = global::IMClient.Properties.Resources.chat_toolbat;
            this.panel5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel5.Controls.Add(this.cutBtn);
            this.panel5.Controls.Add(this.label2);
            this.panel5.Controls.Add(this.dmLabel5);
            this.panel5.Controls.Add(this.face);
            this.panel5.Controls.Add(this.fontColor);
            this.panel5.Controls.Add(this.fontUnderline);
            this.panel5.Controls.Add(this.fontItalic);
            this.panel5.Controls.Add(this.fontBold);
            this.panel5.Controls.Add(this.fontSize);
            this.panel5.Controls.Add(this.fontFamily);
            this.panel5.Location = new System.Drawing.Point(8, 440);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(571, 43);
            this.panel5.TabIndex = 14;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Location = new System.Drawing.Point(497, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 15);
            this.label2.TabIndex = 8;
            this.label2.Text = "消息记录";
            this.label2.Click += new System.EventHandler(this.dmLabel5_Click);
            // 
            // dmLabel5
            // 
            this.dmLabel5.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dmLabel5.BackColor = System.Drawing.Color.Transparent;
            this.dmLabel5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dmLabel5.DM_Color = System.Drawing.Color.Gray;
            this.dmLabel5.DM_Font_Size = 13F;
            this.dmLabel5.DM_Key = DMSkin.Controls.DMLabelKey.clock_o;
            this.dmLabel5.DM_Text = "\uF017";
            this.dmLabel5.Location = new System.Drawing.Point(474, 12);
            this.dmLabel5.Name = "dmLabel5";
            this.dmLabel5.Size = new System.Drawing.Size(23, 23);
            this.dmLabel5.TabIndex = 7;
            this.dmLabel5.Text = "dmLabel5";
            this.dmLabel5.Click += new System.EventHandler(this.dmLabel5_Click);
            // 
            // face
            // 
            this.face.BackColor = System.Drawing.Color.Transparent;
            this.face.Cursor = System.Windows.Forms.Cursors.Hand;
            this.face.Image = global::IMClient.Properties.Resources.face;
            this.face.Location = new System.Drawing.Point(261, 11);
            this.face.Name = "face";
            this.face.Size = new System.Drawing.Size(20, 20);
            this.face.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.face.TabIndex = 6;
            this.face.TabStop = false;
            this.face.Click += new System.EventHandler(this.face_Click);
            // 
            // fontColor
            // 
            this.fontColor.BackColor = System.Drawing.Color.Transparent;
            this.fontColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fontColor.Image = global::IMClient.Properties.Resources.font_color;
            this.fontColor.Location = new System.Drawing.Point(235, 11);
            this.fontColor.Name = "fontColor";
            this.fontColor.Size = new System.Drawing.Size(20, 20);
            this.fontColor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fontColor.TabIndex = 5;
            this.fontColor.TabStop = false;
            this.fontColor.Click += new System.EventHandler(this.fontColor_Click);
            // 
            // fontUnderline
            // 
            this.fontUnderline.BackColor = System.Drawing.Color.Transparent;
            this.fontUnderline.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fontUnderline.Image = global::IMClient.Properties.Resources.font_underline;
            this.fontUnderline.Location = new System.Drawing.Point(209, 11);
            this.fontUnderline.Name = "fontUnderline";
            this.fontUnderline.Size = new System.Drawing.Size(20, 20);
            this.fontUnderline.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fontUnderline.TabIndex = 4;
            this.fontUnderline.TabStop = false;
            this.fontUnderline.Click += new System.EventHandler(this.fontUnderline_Click);
            // 
            // fontItalic
            // 
            this.fontItalic.BackColor = System.Drawing.Color.Transparent;
            this.fontItalic.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fontItalic.Image = global::IMClient.Properties.Resources.font_italic;
            this.fontItalic.Location = new System.Drawing.Point(183, 11);
            this.fontItalic.Name = "fontItalic";
            this.fontItalic.Size = new System.Drawing.Size(20, 20);
            this.fontItalic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fontItalic.TabIndex = 3;
            this.fontItalic.TabStop = false;
            this.fontItalic.Click += new System.EventHandler(this.fontItalic_Click);
            // 
            // fontBold
            // 
            this.fontBold.BackColor = System.Drawing.Color.Transparent;
            this.fontBold.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fontBold.Image = global::IMClient.Properties.Resources.font_bold;
            this.fontBold.Location = new System.Drawing.Point(157, 11);
            this.fontBold.Name = "fontBold";
            this.fontBold.Size = new System.Drawing.Size(20, 20);
            this.fontBold.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fontBold.TabIndex = 2;
            this.fontBold.TabStop = false;
            this.fontBold.Click += new System.EventHandler(this.fontBold_Click);
            // 
            // fontSize
            // 
            this.fontSize.FormattingEnabled = true;
            this.fontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22"});
            this.fontSize.Location = new System.Drawing.Point(105, 10);
            this.fontSize.Name = "fontSize";
            this.fontSize.Size = new System.Drawing.Size(44, 23);
            this.fontSize.TabIndex = 1;
            this.fontSize.Text = "9";
            this.fontSize.SelectedIndexChanged += new System.EventHandler(this.fontSize_SelectedIndexChanged);
            // 
            // fontFamily
            // 
            this.fontFamily.FormattingEnabled = true;
            this.fontFamily.Items.AddRange(new object[] {
            "宋体",
            "仿宋",
            "黑体",
            "楷体",
            "隶属",
            "幼圆",
            "微软雅黑"});
            this.fontFamily.Location = new System.Drawing.Point(9, 10);
            this.fontFamily.Name = "fontFamily";
            this.fontFamily.Size = new System.Drawing.Size(90, 23);
            this.fontFamily.TabIndex = 0;
            this.fontFamily.Text = "宋体";
            this.fontFamily.SelectedIndexChanged += new System.EventHandler(this.fontFamily_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.dmLabel4);
            this.panel1.Controls.Add(this.dmLabel3);
            this.panel1.Controls.Add(this.dmLabel2);
            this.panel1.Controls.Add(this.dmLabel1);
            this.panel1.Controls.Add(this.photo);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.downloadBrowser);
            this.panel1.Controls.Add(this.pictureBox5);
            this.panel1.Controls.Add(this.pictureBox4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(800, 129);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            // 
            // dmLabel4
            // 
            this.dmLabel4.BackColor = System.Drawing.Color.Transparent;
            this.dmLabel4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.dmLabel4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dmLabel4.DM_Color = System.Drawing.Color.White;
            this.dmLabel4.DM_Font_Size = 18F;
            this.dmLabel4.DM_Key = DMSkin.Controls.DMLabelKey.microphone;
            this.dmLabel4.DM_Text = "\uF130";
            this.dmLabel4.ForeColor = System.Drawing.Color.White;
            this.dmLabel4.Location = new System.Drawing.Point(176, 83);
            this.dmLabel4.Name = "dmLabel4";
            this.dmLabel4.Size = new System.Drawing.Size(43, 38);
            this.dmLabel4.TabIndex = 18;
            this.dmLabel4.Text = "dmLabel4";
            this.dmLabel4.Click += new System.EventHandler(this.dmLabel4_Click);
            // 
            // dmLabel3
            // 
            this.dmLabel3.BackColor = System.Drawing.Color.Transparent;
            this.dmLabel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.dmLabel3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dmLabel3.DM_Color = System.Drawing.Color.White;
            this.dmLabel3.DM_Font_Size = 18F;
            this.dmLabel3.DM_Key = DMSkin.Controls.DMLabelKey.users;
            this.dmLabel3.DM_Text = "\uF0C0";
            this.dmLabel3.ForeColor = System.Drawing.Color.White;
            this.dmLabel3.Location = new System.Drawing.Point(121, 82);
            this.dmLabel3.Name = "dmLabel3";
            this.dmLabel3.Size = new System.Drawing.Size(43, 38);
            this.dmLabel3.TabIndex = 17;
            this.dmLabel3.Text = "dmLabel3";
            this.dmLabel3.Click += new System.EventHandler(this.dmLabel3_Click);
            // 
            // dmLabel2
            // 
            this.dmLabel2.BackColor = System.Drawing.Color.Transparent;
            this.dmLabel2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dmLabel2.DM_Color = System.Drawing.Color.White;
            this.dmLabel2.DM_Font_Size = 18F;
            this.dmLabel2.DM_Key = DMSkin.Controls.DMLabelKey.envelope_o;
            this.dmLabel2.DM_Text = "\uF003";
            this.dmLabel2.ForeColor = System.Drawing.Color.White;
            this.dmLabel2.Location = new System.Drawing.Point(68, 82);
            this.dmLabel2.Name = "dmLabel2";
            this.dmLabel2.Size = new System.Drawing.Size(43, 38);
            this.dmLabel2.TabIndex = 16;
            this.dmLabel2.Text = "dmLabel2";
            this.dmLabel2.Click += new System.EventHandler(this.dmLabel2_Click);
            // 
            // dmLabel1
            // 
            this.dmLabel1.BackColor = System.Drawing.Color.Transparent;
            this.dmLabel1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dmLabel1.DM_Color = System.Drawing.Color.White;
            this.dmLabel1.DM_Font_Size = 18F;
            this.dmLabel1.DM_Key = DMSkin.Controls.DMLabelKey.folder_open;
            this.dmLabel1.DM_Text = "\uF07C";
            this.dmLabel1.ForeColor = System.Drawing.Color.White;
            this.dmLabel1.Location = new System.Drawing.Point(15, 82);
            this.dmLabel1.Name = "dmLabel1";
            this.dmLabel1.Size = new System.Drawing.Size(43, 38);
            this.dmLabel1.TabIndex = 15;
            this.dmLabel1.Text = "dmLabel1";
            this.dmLabel1.Click += new System.EventHandler(this.dmLabel1_Click);
            // 
            // photo
            // 
            this.photo.ErrorImage = global::IMClient.Properties.Resources.default_avatar;
            this.photo.Image = global::IMClient.Properties.Resources.default_avatar;
            this.photo.InitialImage = global::IMClient.Properties.Resources.default_avatar;
            this.photo.Location = new System.Drawing.Point(8, 9);
            this.photo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.photo.Name = "photo";
            this.photo.Size = new System.Drawing.Size(55, 55);
            this.photo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.photo.TabIndex = 14;
            this.photo.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = global::IMClient.Properties.Resources.max;
            this.pictureBox1.Location = new System.Drawing.Point(731, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(30, 23);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // downloadBrowser
            // 
            this.downloadBrowser.Location = new System.Drawing.Point(352, 7);
            this.downloadBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.downloadBrowser.Name = "downloadBrowser";
            this.downloadBrowser.Size = new System.Drawing.Size(42, 20);
            this.downloadBrowser.TabIndex = 12;
            this.downloadBrowser.Visible = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.pictureBox5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox5.Image = global::IMClient.Properties.Resources.min;
            this.pictureBox5.Location = new System.Drawing.Point(695, 3);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(30, 23);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox5.TabIndex = 11;
            this.pictureBox5.TabStop = false;
            this.pictureBox5.Click += new System.EventHandler(this.pictureBox5_Click);
            // 
            // pictureBox4
            // 
            this.pictureBox4.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.pictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox4.Image = global::IMClient.Properties.Resources.close;
            this.pictureBox4.Location = new System.Drawing.Point(767, 3);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(30, 23);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox4.TabIndex = 10;
            this.pictureBox4.TabStop = false;
            this.pictureBox4.Click += new System.EventHandler(this.pictureBox4_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(79, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 19);
            this.label1.TabIndex = 4;
            this.label1.Text = "系统管理员";
            // 
            // mp3SoundCapture
            // 
            this.mp3SoundCapture.NormalizeVolume = false;
            this.mp3SoundCapture.OutputType = Istrib.Sound.Mp3SoundCapture.Outputs.Mp3;
            this.mp3SoundCapture.UseSynchronizationContext = true;
            this.mp3SoundCapture.WaitOnStop = true;
            // 
            // historyBrowser
            // 
            this.historyBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.historyBrowser.Location = new System.Drawing.Point(586, 127);
            this.historyBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.historyBrowser.Name = "historyBrowser";
            this.historyBrowser.Size = new System.Drawing.Size(206, 470);
            this.historyBrowser.TabIndex = 29;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.dmButton3);
            this.panel3.Controls.Add(this.dmButton1);
            this.panel3.Controls.Add(this.dmButton2);
            this.panel3.Location = new System.Drawing.Point(361, 602);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(263, 45);
            this.panel3.TabIndex = 30;
            // 
            // dmButton3
            // 
            this.dmButton3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.dmButton3.BackColor = System.Drawing.Color.Transparent;
            this.dmButton3.DM_DisabledColor = System.Drawing.Color.Empty;
            this.dmButton3.DM_DownColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(154)))), ((int)(((byte)(218)))));
            this.dmButton3.DM_MoveColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(154)))), ((int)(((byte)(218)))));
            this.dmButton3.DM_NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(154)))), ((int)(((byte)(218)))));
            this.dmButton3.DM_Radius = 1;
            this.dmButton3.ForeColor = System.Drawing.Color.White;
            this.dmButton3.Image = null;
            this.dmButton3.Location = new System.Drawing.Point(187, 2);
            this.dmButton3.Name = "dmButton3";
            this.dmButton3.Size = new System.Drawing.Size(25, 39);
            this.dmButton3.TabIndex = 28;
            this.dmButton3.Text = "↓";
            this.dmButton3.UseVisualStyleBackColor = false;
            this.dmButton3.Click += new System.EventHandler(this.dmButton3_Click);
            // 
            // cutBtn
            // 
            this.cutBtn.BackColor = System.Drawing.Color.Transparent;
            this.cutBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cutBtn.Image = global::IMClient.Properties.Resources.cut;
            this.cutBtn.Location = new System.Drawing.Point(287, 11);
            this.cutBtn.Name = "cutBtn";
            this.cutBtn.Size = new System.Drawing.Size(20, 20);
            this.cutBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.cutBtn.TabIndex = 9;
            this.cutBtn.TabStop = false;
            this.cutBtn.Click += new System.EventHandler(this.cutBtn_Click);
            // 
            // ChatForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(94)))), ((int)(((byte)(180)))));
            this.BackgroundImage = global::IMClient.Properties.Resources.ChatTop;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(800, 650);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.historyBrowser);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.extBrowser);
            this.Controls.Add(this.browser);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 650);
            this.Name = "ChatForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "聊天窗口";
            this.Activated += new System.EventHandler(this.ChatForm_Activated);
            this.Load += new System.EventHandler(this.ChatForm_Load);
            this.HandleDestroyed += new System.EventHandler(this.ChatForm_HandleDestroyed);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ChatForm_Paint);
            this.Enter += new System.EventHandler(this.ChatForm_Enter);
            this.panel2.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.face)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontUnderline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontItalic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontBold)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.photo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cutBtn)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.WebBrowser downloadBrowser;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.WebBrowser browser;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox photo;
        private DMSkin.Controls.DMButton dmButton1;
        private System.Windows.Forms.WebBrowser extBrowser;
        private DMSkin.Controls.DMButton dmButton2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RichTextBox textarea;
        private System.Windows.Forms.ComboBox fontFamily;
        private System.Windows.Forms.ComboBox fontSize;
        private System.Windows.Forms.PictureBox fontBold;
        private System.Windows.Forms.PictureBox fontUnderline;
        private System.Windows.Forms.PictureBox fontItalic;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.PictureBox fontColor;
        private System.Windows.Forms.PictureBox face;
        private DMSkin.Controls.DMLabel dmLabel1;
        private DMSkin.Controls.DMLabel dmLabel4;
        private DMSkin.Controls.DMLabel dmLabel3;
        private DMSkin.Controls.DMLabel dmLabel2;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private Istrib.Sound.Mp3SoundCapture mp3SoundCapture;
        private System.Windows.Forms.WebBrowser historyBrowser;
        private DMSkin.Controls.DMLabel dmLabel5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel3;
        private DMSkin.Controls.DMButton dmButton3;
        private System.Windows.Forms.PictureBox cutBtn;
    }
}
