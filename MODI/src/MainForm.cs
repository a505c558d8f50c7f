/*
 * Main window of a batch image processor: the user builds a list of image files and an ordered
 * chain of modifier plug-ins, picks an output writer plug-in, and runs the chain over the listed
 * files on a worker thread. At construction it tries to load each .dll beside the executable,
 * putting types whose direct base class is Plugin into the modifier list and OPlugin into the
 * writer combo box, then reads saved presets from an XML file under Config. A second background
 * thread polls a flag that AddFiles sets and builds thumbnails, reading rows and writing cells
 * back through Invoke. The isProcessing flag, set by disableUI and cleared by enableUI, blocks
 * file adds and pauses thumbnail work, while validateInput recomputes which buttons are usable
 * after grid, selection and writer changes.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using Plugin;

namespace MODI
{
	public class MainForm : Form
	{
		/// <summary>
		/// Passed to each plug-in's isAcceptProgramVersion at load time, so a plug-in can refuse to
		/// load, and shown in the window title.
		/// </summary>
		public static float programVersion = 1.33F;
		public static string ProgramName = "MODI";
		public static string CheckUpdateURL = "http://www.updates.example/modi/releases/current.txt";
		public static string Homepage = "http://www.updates.example/modi";
		
		/// <summary>
		/// Signatures used with Control.Invoke so the worker threads can call back into the form on
		/// the UI thread.
		/// </summary>
		public delegate void UpdateProcessingProgressDelegate(int progress,string Message);
		public delegate void AddFilesCompleteDelegate();
		public delegate void ProcessFilesCompleteDelegate(bool isSuccessful,string Message);
		public delegate void SetThumbnailDelegate(string fileName, Image thumbnail);
		public delegate List<object[]> GetFileRowsDelegate();
		public delegate void OneIntMethod(int arg1);
		
		/// <summary>
		/// Named presets, filled by readPresets at startup and extended by SavePreset, which then
		/// rewrites the whole XML file from this collection.
		/// </summary>
		public Presets presets=new Presets();
		private string AppDataPath;
		private string PresetXMLPath;
		/// <summary>
		/// Shared with the thumbnail thread: AddFiles sets it when at least one supported file was
		/// added, and getFileRows clears it when a thumbnail pass takes the rows.
		/// </summary>
		public bool isThereNewImg;
		
		/// <summary>
		/// Mirrors the writer combo box selection, kept in step by
		/// CbWriterListSelectedIndexChanged; null while nothing is selected. readPresets also uses
		/// it as the writer of a preset that names none.
		/// </summary>
		private OPlugin currentWriter;
		
		private Configs systemConfig;
		private ArrayList supportedImageType;
		private Image imgNotAvailable;
		private MenuItem checkUpdateMnu;
		/// <summary>
		/// True between disableUI and enableUI; blocks AddFiles and drag-and-drop, and makes the
		/// thumbnail thread wait.
		/// </summary>
		private bool isProcessing;
		
		/// <summary>
		/// Modifier plug-ins that accepted programVersion; handed to the add/edit modifier dialog
		/// through getAvailablePlugins and searched by uid when presets are read.
		/// </summary>
		private List<Plugin.Plugin> availablePlugins;
		private ImageViewer imgViewer;
		/// <summary>
		/// Set by CmdStartClick and cleared when the batch ends or is stopped; a non-null value is
		/// what lets CmdStopClick and the close handler act on it.
		/// </summary>
		private System.Threading.Thread ImageProcesserWorkerThread;
		/// <summary>
		/// Runs ThumbnailGenWorker's endless loop for the life of the form and is aborted when the
		/// form closes.
		/// </summary>
		private System.Threading.Thread ImageThumbnailGenerator;
		private System.ComponentModel.IContainer components;
		private Button cmdDonate;
		private Button cmdSetDefault;
		private Button cmdDeleteFile;
		private Button cmdClearAllFile;
		private Label lblGenerating;
		private Button cmdPreviewResult;
		private ComboBox cbWriterList;
		private Label label3;
		private Button cmdConfigureWriter;
		private GroupBox groupBox1;
		private Button cmdLoadPreset;
		private Button cmdSavePresetAs;
		private Button cmdEditModifier;
		private Button cmdStop;
		private Button cmdDeleteModifier;
		private Button cmdMoveModifierDown;
		private Button cmdMoveModifierUp;
		private Label lblStatus;
		private DataGridView dgvImageModifiers;
		private Button cmdStart;
		private DataGridViewTextBoxColumn SelectedModifiers;
		private Button cmdAddModifier;
		private TextBox txtOutputLocation;
		private FolderBrowserDialog folderBrowserDialog1;
		private Button cmdOutputLocationBrowse;
		private Label label2;
		private CheckBox chkQuickPreview;
		private PictureBox pbQuickPreview;
		private ProgressBar pgbProgress;
		private DataGridViewImageColumn BigThumbnail;
		private PictureBox pbPreview;
		public DataGridView dgvFilesList;
		private DataGridViewTextBoxColumn FilePath;
		private DataGridViewTextBoxColumn FileName;
		private Button cmdAddFiles;
		private Label label1;

		public MainForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			// Config folder next to the executable, holding the settings read by Configs and the
			// presets file.
			AppDataPath=Application.StartupPath+Path.DirectorySeparatorChar+"Config";
			
			// Extensions accepted by AddFiles and listed in the open-file dialog filter, compared
			// against lower-cased file names.
			supportedImageType=new ArrayList();
			supportedImageType.Add("jpg");
			supportedImageType.Add("jpe");
			supportedImageType.Add("jpeg");
			supportedImageType.Add("bmp");
			supportedImageType.Add("png");
			supportedImageType.Add("tif");
			supportedImageType.Add("tiff");
			supportedImageType.Add("gif");

			// Settings must be loaded before the output box and the update menu item read them.
			systemConfig=new Configs();
			systemConfig.load(AppDataPath);
			txtOutputLocation.Text=systemConfig.getConfig("defaultoutdir").ToString();
			
			this.Text=ProgramName+" version "+programVersion;
			MainMenu mnu=new MainMenu();
			
			MenuItem FileMnu=new MenuItem();
			FileMnu.Text="&File";
				MenuItem ExitMnu=new MenuItem();
				ExitMnu.Text="E&xit";
				ExitMnu.Click+=new EventHandler(MenuHandler);
				
				FileMnu.MenuItems.Add(ExitMnu);
			
			MenuItem OptionMnu=new MenuItem();
			OptionMnu.Text="&Options";
				checkUpdateMnu=new MenuItem("Automatic check for update");
				// The stored value is unboxed straight to bool, so the config must hold a bool
				// under this key.
				checkUpdateMnu.Checked=(bool)systemConfig.getConfig("checkupdate");
				checkUpdateMnu.Click+=new EventHandler(MenuHandler);
				OptionMnu.MenuItems.Add(checkUpdateMnu);
				
			MenuItem HelpMnu=new MenuItem();
			HelpMnu.Text="&Help";
				MenuItem AboutMnu=new MenuItem("&About");
				AboutMnu.Click+=new EventHandler(MenuHandler);
				MenuItem DonateMnu=new MenuItem("Donate");
				DonateMnu.Click+=new EventHandler(MenuHandler);
				HelpMnu.MenuItems.Add(AboutMnu);
				HelpMnu.MenuItems.Add(DonateMnu);
			
			mnu.MenuItems.Add(FileMnu);
			mnu.MenuItems.Add(OptionMnu);
			mnu.MenuItems.Add(HelpMnu);
			
			Menu=mnu;
			// Plugins are loaded below before readPresets runs, since presets name plug-ins by uid
			// and those must already be in availablePlugins and the combo box.
			PresetXMLPath=AppDataPath+Path.DirectorySeparatorChar+"Presets.xml";
			
			isProcessing=false;
			imgViewer=new ImageViewer();
			
			//load plug-in, assumed plugin on the same directory as the executable file
			availablePlugins=new List<Plugin.Plugin>();
			if(Directory.Exists(Application.StartupPath))
			{
				string[] allFiles=Directory.GetFiles(Application.StartupPath);
				foreach (string fileName in allFiles)
				{
					if(fileName.ToLower().EndsWith(".dll"))
					{
						Assembly asm=null;
						try
						{
							string strippedFileName=fileName.Substring(fileName.LastIndexOf(Path.DirectorySeparatorChar)+1);
							// Drops the four characters of ".dll" so Assembly.Load receives a
							// simple assembly name, e.g. "C:\app\Resize.dll" becomes "Resize".
							strippedFileName=strippedFileName.Substring(0,strippedFileName.Length-4);
							asm=Assembly.Load(strippedFileName);
							Type[] types=asm.GetTypes();
							foreach (Type type in types)
							{
								// Only types whose direct base class is named Plugin or OPlugin
								// are taken, so a type deriving through an intermediate class is
								// not picked up. Interfaces have no base class and are passed over.
								if(type.BaseType==null)
								{
									continue;
								}
								if(type.BaseType.Name.Equals("Plugin"))
								{
									Plugin.Plugin tempPlugin=(Plugin.Plugin)asm.CreateInstance(type.FullName);
									// A modifier that rejects this program version is reported and
									// left out of availablePlugins, so presets that use it fail to
									// load.
									if(tempPlugin.isAcceptProgramVersion(programVersion))
									{
										// The type's full name becomes the uid by which presets
										// refer to the plug-in.
										tempPlugin.uid=type.FullName;
										availablePlugins.Add(tempPlugin);
									}
									else
									{
										MessageBox.Show("Plugin "+tempPlugin.GetName()+" requires program version "+tempPlugin.GetAcceptedProgramVersion());
									}
								}
								else if(type.BaseType.Name.Equals("OPlugin"))
								{
									OPlugin tempPlugin=(OPlugin)asm.CreateInstance(type.FullName);
									string failInitMessage;
									if(tempPlugin.isAcceptProgramVersion(programVersion))
									{
										// A writer is offered in the combo box only if its version
										// check and Initialize both succeed.
										if(tempPlugin.Initialize(out failInitMessage))
										{
											tempPlugin.uid=type.FullName;
											cbWriterList.Items.Add(tempPlugin);
											if(type.Name.Equals("JPGWriter"))
											{
												// Selecting the writer named JPGWriter fires
												// SelectedIndexChanged, which sets currentWriter, so
												// it becomes the default writer before presets are
												// read.
												cbWriterList.SelectedIndex=cbWriterList.Items.Count-1;
											}
										}
										else
										{
											MessageBox.Show("Output Plugin initialize failed: "+failInitMessage);
										}
									}
									else
									{
										MessageBox.Show("Output Plugin "+tempPlugin.GetName()+" requires program version "+tempPlugin.GetAcceptedProgramVersion());
									}
								}
							}
						}
						catch(Exception ex)
						{
							// A DLL that cannot be loaded or whose types cannot be listed is
							// reported and skipped; loading continues with the next file.
							MessageBox.Show(ex.Message);
						}
					}
				}
			}
			
			//make sure default output directory exists
			if(!Directory.Exists(txtOutputLocation.Text))
			{
				try
				{
					// A failure here is ignored; the processing worker tries to create the output
					// directory again before saving.
					Directory.CreateDirectory(txtOutputLocation.Text);
				}
				catch(Exception)
				{
				}
			}
			
			//start Image Thumbnail Generator
			ThumbnailGenWorker thumbWorker=new ThumbnailGenWorker(this);
			// Started before the UI defaults below are set; the thread only does work once
			// isThereNewImg is true, which needs files added.
			ImageThumbnailGenerator=new System.Threading.Thread(new System.Threading.ThreadStart(thumbWorker.startWorker));
			ImageThumbnailGenerator.Start();
			
			#region Initialize Default UI	
					
	        ComponentResourceManager resources = new ComponentResourceManager(typeof(MODI.MainForm));
			// Image shown in the preview boxes for rows that have no thumbnail yet, taken from the
			// designer resource of pbPreview.
			imgNotAvailable = ((Image)(resources.GetObject("pbPreview.Image")));
			
			lblStatus.Text="Ready";
			readPresets();
			checkForUpdate();
			// Runs last so the Start and Preview buttons reflect the loaded writer and empty file
			// list.
			validateInput();
			
			#endregion
		}
		
		private void checkForUpdate()
		{
			// The config value is unboxed to bool, as in the constructor; with the option off no
			// thread is started.
			if((bool)systemConfig.getConfig("checkupdate"))
			{
				UpdateChecker uchk=new UpdateChecker(this);
				// The check runs on its own thread so the window appears without waiting for it.
				System.Threading.Thread threadUpdateChecker=new System.Threading.Thread(new System.Threading.ThreadStart(uchk.work));
				threadUpdateChecker.Start();
			}
		}
		
		public void updateAvailable(string downloadURL)
		{
			Uri downloadUri;
			// Only an absolute http or https address is accepted; anything else, including null or
			// blank, is ignored without asking.
			if(!Uri.TryCreate(downloadURL==null?null:downloadURL.Trim(),UriKind.Absolute,out downloadUri)
				|| (downloadUri.Scheme!=Uri.UriSchemeHttp && downloadUri.Scheme!=Uri.UriSchemeHttps))
			{
				return;
			}
			if(MessageBox.Show("Program update is available. Do you want to download it?","Update available",MessageBoxButtons.YesNo,MessageBoxIcon.Information)==DialogResult.Yes)
			{
				// Quotes in the address are encoded as %22 and the whole address is wrapped in
				// quotes, so the browser receives it as one argument.
				System.Diagnostics.Process.Start(new ProcessStartInfo() {CreateNoWindow=true,FileName="iexplore.exe",Arguments="\""+downloadUri.AbsoluteUri.Replace("\"","%22")+"\""});
			}
		}
		
		private void MenuHandler(Object Sender, EventArgs e)
		{
			// Items are told apart by their displayed text, so changing a menu caption here or in
			// the constructor breaks its action.
			if(((MenuItem)Sender).Text == "E&xit")
			{
				this.Close();
			}
			else if(((MenuItem)Sender).Text == "&About")
			{
				About abtFrm=new About();
				abtFrm.ShowDialog();
				
				abtFrm.Dispose();
				abtFrm=null;
			}
			else if(((MenuItem)Sender).Text == "Donate")
			{
				CmdDonateClick(null,null);
			}
			else if(((MenuItem)Sender).Text == "Automatic check for update")
			{
				// Flips the stored setting, saves it, and updates the check mark; turning it on
				// also starts a check at once.
				bool newCheckInfo=!(bool)systemConfig.getConfig("checkupdate");
				systemConfig.setConfig("checkupdate",newCheckInfo);
				systemConfig.saveConfig();
				
				checkUpdateMnu.Checked=newCheckInfo;
				checkForUpdate();
			}
		}
		
		/// <summary>
		/// Reads the presets file into presets, creating the folder and an empty presets document
		/// when missing. Each preset is checked and added on its own: a missing plug-in, a
		/// parameter the plug-in rejects, or an unknown writer skips only that preset with a
		/// message.
		/// </summary>
		private void readPresets()
		{
			XmlReader objReader=null;
			try
			{
				if (!Directory.Exists(AppDataPath))
				{
					Directory.CreateDirectory(AppDataPath);
				}
				if (!File.Exists(PresetXMLPath))
				{
					File.WriteAllText(PresetXMLPath,"<?xml version='1.0'?>\r\n<presets>\r\n</presets>");
				}
				
				//validate XML by importing schema
				XmlReaderSettings xmlFileSetting=new XmlReaderSettings();
				xmlFileSetting.ValidationType=System.Xml.ValidationType.Schema;
				
				XmlTextReader presetTextReader=new XmlTextReader(PresetXMLPath);
				// DTDs are rejected and no resolver is set, so the reader does not fetch external
				// resources while loading the file.
				presetTextReader.DtdProcessing=DtdProcessing.Prohibit;
				presetTextReader.XmlResolver=null;
				objReader=XmlReader.Create(presetTextReader,xmlFileSetting);
				XmlDocument objDoc=new XmlDocument();
				
				try 
				{
					// The schema text comes from XMLSchema and is read from memory; validation
					// runs on the loaded DOM, and the handler keeps only the last error message.
					string schema = new XMLSchema().getSchema();
					XmlReader reader = new XmlTextReader(new System.IO.MemoryStream(System.Text.Encoding.ASCII.GetBytes(schema)));
					
					XmlSchemaSet objSchemaSet = new XmlSchemaSet();
					objSchemaSet.Add("",reader);
					objDoc.Load(objReader);
					objDoc.Schemas=objSchemaSet;
					
					// Validate DOM
					bool containsErrors = false;
					string errorMsg = "";
					System.Xml.Schema.ValidationEventHandler verr = new ValidationEventHandler( (sender,e) => { containsErrors = true; errorMsg = e.Message;});
					objDoc.Validate(verr);
					if (containsErrors) 
					{
						// A file failing the schema stops all preset loading; nothing from it is
						// added.
						throw new Exception("Unable to load Preset.xml: "+errorMsg);
					}
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message);
					objReader.Close();
					return;
				}
				
				XmlNodeList presetNodes=objDoc.SelectNodes("/presets/preset");
				foreach (XmlNode presetNode in presetNodes)
				{
					List<ImageModifier> imageModifiers=new List<ImageModifier>();
					Plugin.Plugin tempPlugin=null;
					// Defaults to the writer selected at startup, used when the preset names no
					// writer.
					OPlugin writerPlugin=currentWriter;
					
					bool noError=true;
					XmlNodeList pluginNodes=presetNode.SelectNodes("./plugin");
					foreach (XmlNode pluginNode in pluginNodes)
					{
						try
						{
							//check if plugin is available
							bool foundPlugin=false;
							foreach (Plugin.Plugin availablePlugin in availablePlugins)
							{
								// The uid attribute is matched first in full, then against the
								// part of the plug-in's uid before its first dot, e.g. uid
								// "Resize.ResizePlugin" also matches "Resize".
								if(availablePlugin.uid.Equals(pluginNode.Attributes["uid"].Value))
								{
									foundPlugin=true;
									tempPlugin=availablePlugin;
									break;
								}
								//workaround for different assembly version
								int commapos=availablePlugin.uid.IndexOf(".");
								string left=availablePlugin.uid.Substring(0,commapos);
					
								if(left.Equals(pluginNode.Attributes["uid"].Value))
								{
									foundPlugin=true;
									tempPlugin=availablePlugin;
									break;
								}
							}
							if(!foundPlugin)
							{
								throw new Exception("Plugin "+pluginNode.Attributes["uid"].Value+" could not be found");
							}
							//check parameters against plugin definition
							Parameter[] tempPluginParameters=ParseParameters(pluginNode.ChildNodes);
							string errMsg;
							if(tempPlugin.CheckParameters(tempPluginParameters,out errMsg))
							{
								imageModifiers.Add(new ImageModifier(tempPlugin,tempPluginParameters));
							}
							else
							{
								throw new Exception("Parameters validation error for plugin \'"+tempPlugin.GetName()+"\' with error message:\n"+errMsg);
							}
						}
						catch(Exception ex)
						{
							// The first failing plug-in stops this preset; later presets are still
							// read.
							MessageBox.Show("Could not load preset "+presetNode.Attributes["name"].Value+":\n"+ex.Message);
							noError=false;
							break;
						}
					}
					if(noError)
					{
						//adding writer if there's one, only one because multiple writer doesn't make sense at this point
						XmlNodeList writerNodes=presetNode.SelectNodes("./writer");
						if(writerNodes.Count>0)
						{
							//check if writer is available
							bool foundWriter=false;
							// The writer is looked up among the initialised writers in the combo
							// box by its full uid only.
							foreach (OPlugin curWriter in cbWriterList.Items)
							{
								if(curWriter.uid.Equals(writerNodes[0].Attributes["uid"].Value))
								{
									foundWriter=true;
									writerPlugin=curWriter;
									break;
								}
							}
							if(!foundWriter)
							{
								MessageBox.Show("Could not load preset "+presetNode.Attributes["name"].Value+":\nCannot find Output Plugin \""+writerNodes[0].Attributes["uid"].Value+"\"");
								noError=false;
							}
							else
							{
								Parameter[] writerParameters=ParseParameters(writerNodes[0].ChildNodes);
								string errMsg;
								if(writerPlugin.CheckParameters(writerParameters,out errMsg))
								{
									// Parameters are set on the combo box's writer instance
									// itself.
									writerPlugin.SetParameters(writerParameters);
								}
								else
								{
									// Only this preset is rejected; the later ones still load.
									MessageBox.Show("Could not load preset "+presetNode.Attributes["name"].Value+":\nParameters validation error for output plugin \'"+writerPlugin.GetName()+"\' with error message:\n"+errMsg);
									noError=false;
								}
							}
						}
					}
					// With no writer named and none selected, there is no writer to keep.
					if(noError && writerPlugin==null)
					{
						MessageBox.Show("Could not load preset "+presetNode.Attributes["name"].Value+":\nNo Output Plugin available");
						noError=false;
					}
					if(noError)
					{
						presets.addPreset(presetNode.Attributes["name"].Value,imageModifiers.ToArray(),writerPlugin);
						string Message;
						// The writer is initialised again after each preset that uses it is added;
						// the returned message is not examined.
						writerPlugin.Initialize(out Message);
					}
				}
				objReader.Close();
			}
			catch(Exception ex)
			{
				// Any other failure, such as an unreadable file, ends loading with the presets
				// read so far kept.
				MessageBox.Show("Error loading Presets xml file:\n "+ex.Message);
			}
			
			if (objReader!=null)
			{
				objReader.Close();
			}
		}
		
		/// <summary>
		/// Full paths from column 1 of every row, in grid order.
		/// </summary>
		public List<string> getFilesList()
		{
			List<string> strfiles=new List<string>();
			if(dgvFilesList.Rows.Count>0)
			{
				foreach (DataGridViewRow dgvRow in dgvFilesList.Rows) 
				{
					strfiles.Add((string)dgvRow.Cells[1].Value);
				}
			}
			return strfiles;
		}
		
		/// <summary>
		/// Full paths of the selected rows, in the grid's selected-rows order, which need not be
		/// display order.
		/// </summary>
		public List<string> getSelectedFilesList()
		{
			List<string> strfiles=new List<string>();
			if(dgvFilesList.SelectedRows.Count>0)
			{
				foreach (DataGridViewRow dgvRow in dgvFilesList.SelectedRows) 
				{
					strfiles.Add((string)dgvRow.Cells[1].Value);
				}
			}
			return strfiles;
		}
		
		/// <summary>
		/// Builds one Parameter per child node from its name, type and value attributes. Strings
		/// keep the raw text; other types are converted with their public static Parse, e.g. type
		/// "System.Int32" with value "90" gives the int 90. An empty node list returns null rather
		/// than an empty array.
		/// </summary>
		private Parameter[] ParseParameters(XmlNodeList parameterNodes)
		{
			List<Parameter> parameterList=new List<Parameter>();
			foreach (XmlNode parameterNode in parameterNodes)
			{
				// The type name must be resolvable by Type.GetType, so a fully qualified name like
				// System.Int32 is needed.
				Type type=Type.GetType(parameterNode.Attributes["type"].Value);
				Object value;
				if(type.Equals("String".GetType()))
				{
					value=parameterNode.Attributes["value"].Value;
				}
				else
				{
					value=type.InvokeMember("Parse",BindingFlags.InvokeMethod|BindingFlags.Public|BindingFlags.Static,null,type,new Object[] {parameterNode.Attributes["value"].Value});
				}
				parameterList.Add(new Parameter(type,parameterNode.Attributes["name"].Value,value));
			}
				
			Parameter[] toReturn=parameterList.ToArray();
			if(parameterList.Count==0)
			{
				toReturn=null;
			}
			return toReturn;			
		}
		
		#region Files List Events
		private void CmdAddFilesClick(object sender, EventArgs e)
		{
			OpenFileDialog dlgAdd=new OpenFileDialog();
			dlgAdd.Multiselect=true;
			// Each extension gets a ";*." prefix and the leading semicolon is cut, giving
			// "Supported Images | *.jpg;*.jpe;...;*.gif".
			string strFilter="Supported Images | ";
			string strTemp="";
			foreach (string img_type in supportedImageType)
			{
				strTemp+=";*."+img_type;
			}
			strFilter+=strTemp.Substring(1);
			dlgAdd.Filter=strFilter;
			if(dlgAdd.ShowDialog()==DialogResult.OK)
			{
				AddFiles(dlgAdd.FileNames);
			}
		}
		
		void DgvFilesListKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Delete)
			{
				removeSelectedFileFromList();
			}
		}
		
		/// <summary>
		/// Removing rows raises RowsRemoved, which re-runs validateInput; the hover preview is
		/// hidden because its row may be gone.
		/// </summary>
		void removeSelectedFileFromList()
		{
			foreach (DataGridViewRow dgvRow in dgvFilesList.SelectedRows)
			{
				dgvFilesList.Rows.Remove(dgvRow);
			}
			pbQuickPreview.Visible=false;
		}
		
		void DgvFilesListMouseDoubleClick(object sender, MouseEventArgs e)
		{
			PreviewResult();
		}
		
		/// <summary>
		/// Runs the modifier chain on the single selected file on the UI thread and shows the
		/// result in the viewer, without saving. The viewer is recreated if the user closed it,
		/// since a closed form is disposed. Nothing happens unless exactly one row is selected.
		/// </summary>
		private void PreviewResult()
		{
			if(dgvFilesList.SelectedRows.Count==1)
			{
				if(imgViewer.IsDisposed)
				{
					imgViewer=new ImageViewer();
				}
				lblGenerating.Visible=true;
				cmdPreviewResult.Enabled=false;
				// Forces the "Generating Preview" label to paint before the chain, which blocks
				// the UI thread, starts.
				Refresh();
				
				string errMsg="OK";
				Image resultImg;
				Image curImg=Image.FromFile((string)dgvFilesList.SelectedRows[0].Cells[1].Value);
				bool noExecError=true;
				
				// Metadata of the loaded file, carried along the chain for plug-ins whose result
				// image comes back without any.
				System.Drawing.Imaging.PropertyItem[] propertyItems=curImg.PropertyItems;
				
				foreach (DataGridViewRow dgvRow in dgvImageModifiers.Rows) 
				{
					Plugin.Plugin plugin=((ImageModifier)dgvRow.Cells[0].Value).GetPlugin();
					try
					{
						if(!plugin.Execute(curImg,new FileInfo((string)dgvFilesList.SelectedRows[0].Cells[1].Value),((ImageModifier)dgvRow.Cells[0].Value).GetParameters(),out resultImg, out errMsg))
						{
							throw new Exception(errMsg);
						}
					}
					catch(Exception ex)
					{
						// The first failing plug-in stops the chain and its message is shown
						// instead of the viewer.
						errMsg="Error Processing file "+dgvFilesList.SelectedRows[0].Cells[0].Value+" using plugin "+plugin.GetName()+" : "+ex.Message;
						noExecError=false;
						break;
					}
					
					// The image a plug-in replaced is freed, unless it was handed back.
					if(resultImg!=curImg)
					{
						curImg.Dispose();
					}
					curImg=resultImg;
					// A result with no property items gets the last known ones copied in; a result
					// with its own items replaces the ones carried forward.
					if(curImg.PropertyItems==null || curImg.PropertyItems.Length==0)
					{
						foreach (System.Drawing.Imaging.PropertyItem p in propertyItems){
							try
							{
								curImg.SetPropertyItem(p);
							}
							catch(Exception)
							{
								// Mono's libgdiplus refuses property items on a bitmap made in memory, so there the
								// metadata is dropped instead of stopping the chain.
							}
						}
					}
					else
					{
						propertyItems=curImg.PropertyItems;
					}
				}
				if(noExecError)
				{
					imgViewer.setImage(curImg);
					imgViewer.Show();
				}
				else
				{
					MessageBox.Show(errMsg);
				}
				lblGenerating.Visible=false;
				cmdPreviewResult.Enabled=true;
			}
		}
		
		void DgvFilesListSelectionChanged(object sender, EventArgs e)
		{
			validateInput();
		}
		
		/// <summary>
		/// Drops are accepted only while no batch or file add is running.
		/// </summary>
		void DgvFilesListDragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop,false) && (!isProcessing))
			{
				AddFiles((string[]) e.Data.GetData(DataFormats.FileDrop));
			}
			
		}

		void DgvFilesListDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop,false) && (!isProcessing))
			{
				e.Effect = DragDropEffects.All;
			}
		}
		
		/// <summary>
		/// Adds each file whose lower-cased name ends with a supported extension and skips the
		/// rest; the UI is disabled meanwhile. Setting isThereNewImg is what wakes the thumbnail
		/// thread.
		/// </summary>
		private void AddFiles(string[] fileNames)
		{
			if(isProcessing)
			{
				return;
			}
			disableUI();
			bool anyNewFile=false;
			foreach (string filename in fileNames)
			{
				bool isSupported=false;
				foreach (string img_type in supportedImageType)
				{
					if(filename.ToLower().EndsWith(img_type))
					{
						isSupported=true;
						break;
					}
				}
				if(isSupported)
				{
					// Rows start with a null thumbnail, which marks them for the thumbnail thread.
					AddFile(filename,null);
					anyNewFile=true;
				}
			}
			if(anyNewFile)
			{
				isThereNewImg=true;
			}
			enableUI();
		}
		

		/// <summary>
		/// A row's cells are, in order, the bare file name, the full path and the thumbnail; other
		/// code reads them by these indexes. E.g. "C:\pics\a.jpg" gives "a.jpg".
		/// </summary>
		public void AddFile(string fullPath,Image thumbnail)
		{
			object[] o=new object[3];
			string fileName=fullPath.Substring(fullPath.LastIndexOf(Path.DirectorySeparatorChar)+1);
			o[0]=fileName;
			o[1]=fullPath;
			o[2]=thumbnail;
			dgvFilesList.Rows.Add(o);
		}
		
		/// <summary>
		/// The cells of every file row, in AddFile's order, for the thumbnail thread, which must
		/// not read the grid itself. Taking them clears isThereNewImg.
		/// </summary>
		public List<object[]> getFileRows()
		{
			isThereNewImg=false;
			List<object[]> rows=new List<object[]>();
			foreach (DataGridViewRow dgvRow in dgvFilesList.Rows)
			{
				rows.Add(new object[] { dgvRow.Cells[0].Value, dgvRow.Cells[1].Value, dgvRow.Cells[2].Value });
			}
			return rows;
		}
		
		/// <summary>
		/// Gives the thumbnail to the first row of the file that still has none. A file removed
		/// from the list meanwhile has no such row, and its thumbnail is dropped.
		/// </summary>
		public void SetThumbnail(string fileName, Image thumbnail)
		{
			foreach (DataGridViewRow dgvRow in dgvFilesList.Rows)
			{
				if(dgvRow.Cells[2].Value==null && fileName.Equals(dgvRow.Cells[1].Value))
				{
					dgvRow.Cells[2].Value=thumbnail;
					if(dgvRow.Selected)
					{
						pbPreview.Image=thumbnail;
					}
					return;
				}
			}
			thumbnail.Dispose();
		}
		
		/// <summary>
		/// Used by other classes; the batch itself sets the maximum in CmdStartClick.
		/// </summary>
		public void setProgressMax(int max)
		{
			pgbProgress.Maximum=max;
		}
		public void setProgress(int progress)
		{
			pgbProgress.Value=progress;
		}
		
		public void AddFilesComplete()
		{
			enableUI();
			pgbProgress.Value=0;
		}
		
		/// <summary>
		/// Sets isProcessing and disables the editing controls, including Remove.
		/// </summary>
		private void disableUI()
		{
			bool enabled=false;
			isProcessing=!enabled;
			
			cmdAddFiles.Enabled=enabled;
			cmdAddModifier.Enabled=enabled;
			txtOutputLocation.Enabled=enabled;
			cmdConfigureWriter.Enabled=enabled;
			cbWriterList.Enabled=enabled;
			cmdOutputLocationBrowse.Enabled=enabled;
			chkQuickPreview.Enabled=enabled;
			cmdStart.Enabled=enabled;
			cmdPreviewResult.Enabled=enabled;
			cmdSavePresetAs.Enabled=enabled;
			cmdLoadPreset.Enabled=enabled;
			cmdClearAllFile.Enabled=enabled;
			cmdDeleteFile.Enabled=enabled;
			cmdMoveModifierDown.Enabled=enabled;
			cmdMoveModifierUp.Enabled=enabled;
			cmdEditModifier.Enabled=enabled;
			cmdDeleteModifier.Enabled=enabled;
		}
		
		/// <summary>
		/// Clears isProcessing and re-enables the controls; Remove is not enabled here but left to
		/// validateInput, which also narrows Start, Preview and the modifier buttons to what the
		/// current state allows.
		/// </summary>
		private void enableUI()
		{
			bool enabled=true;
			isProcessing=!enabled;
			
			cmdAddFiles.Enabled=enabled;
			cmdAddModifier.Enabled=enabled;
			txtOutputLocation.Enabled=enabled;
			cmdConfigureWriter.Enabled=enabled;
			cbWriterList.Enabled=enabled;
			cmdOutputLocationBrowse.Enabled=enabled;
			chkQuickPreview.Enabled=enabled;
			cmdStart.Enabled=enabled;
			cmdPreviewResult.Enabled=enabled;
			cmdSavePresetAs.Enabled=enabled;
			cmdLoadPreset.Enabled=enabled;
			cmdClearAllFile.Enabled=enabled;
			cmdMoveModifierDown.Enabled=enabled;
			cmdMoveModifierUp.Enabled=enabled;
			cmdEditModifier.Enabled=enabled;
			cmdDeleteModifier.Enabled=enabled;
			
			validateInput();
		}
		
		/// <summary>
		/// Stops both background threads so the process can exit, then closes the viewer, ignoring
		/// a failure if it is already gone.
		/// </summary>
		void MainFormFormClosed(object sender, FormClosedEventArgs e)
		{
			if(ImageProcesserWorkerThread!=null)
			{
				ImageProcesserWorkerThread.Abort();
			}
			
			if(ImageThumbnailGenerator!=null)
			{
				ImageThumbnailGenerator.Abort();
			}
			
			try 
			{
				imgViewer.Close();
			} 
			catch (Exception) 
			{
				
			}
			imgViewer=null;
		}
		
		/// <summary>
		/// Shows the row's thumbnail, or the not-available image, in a floating box while Quick
		/// view is checked; header rows (index below 0) are ignored.
		/// </summary>
		void DgvFilesListCellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			if(e.RowIndex<0 || (!chkQuickPreview.Checked))
			{
				return;
			}
			if(dgvFilesList.Rows[e.RowIndex].Cells[2].Value==null)
			{
				pbQuickPreview.Image=imgNotAvailable;
			}
			else
			{
				pbQuickPreview.Image=(Image)dgvFilesList.Rows[e.RowIndex].Cells[2].Value;
			}
			pbQuickPreview.Visible=true;
			if(e.ColumnIndex==0)
			{
				// Over the name column the box goes to the right of the grid, otherwise to the
				// left, vertically centred for a 150-pixel height. With the grid at (16,52) sized
				// 681x209: Left 497 or 66, Top 52+(209-150)/2 = 81.
				pbQuickPreview.Left=dgvFilesList.Left+dgvFilesList.Width-200;
				pbQuickPreview.Top=dgvFilesList.Top+(dgvFilesList.Height-150)/2;
			}
			else
			{
				pbQuickPreview.Left=dgvFilesList.Left+50;
				pbQuickPreview.Top=dgvFilesList.Top+(dgvFilesList.Height-150)/2;
			}
		}
		
		void DgvFilesListCellMouseLeave(object sender, DataGridViewCellEventArgs e)
		{
			pbQuickPreview.Visible=false;
			pbQuickPreview.Image=null;
		}
		
		#endregion
		
		void CmdOutputLocationBrowseClick(object sender, EventArgs e)
		{
			if(Directory.Exists(txtOutputLocation.Text))
			{
				folderBrowserDialog1.SelectedPath=txtOutputLocation.Text;
			}
			if(folderBrowserDialog1.ShowDialog()==DialogResult.OK)
			{
				txtOutputLocation.Text=folderBrowserDialog1.SelectedPath;
			}
		}
		
		/// <summary>
		/// The dialog is given this form, through which it can call addImageModifier and
		/// getAvailablePlugins.
		/// </summary>
		void CmdAddModifierClick(object sender, EventArgs e)
		{
			AddImageModifierForm addFrm=new AddImageModifierForm(this);
			addFrm.ShowDialog();
		
			addFrm.Dispose();
		}
		
		/// <summary>
		/// Stores the ImageModifier object itself in the single column, which is how the processing
		/// code gets the plug-in and parameters back.
		/// </summary>
		public void addImageModifier(ImageModifier imgModifier)
		{
			object[] o=new object[1];
			o[0]=imgModifier;
			dgvImageModifiers.Rows.Add(o);
		}
		
		public List<Plugin.Plugin> getAvailablePlugins()
		{
			return availablePlugins;
		}
			
		/// <summary>
		/// Recomputes button state from the grids, the output text and the writer. Start needs at
		/// least one file, a non-blank output path and a selected writer; Preview and Edit need
		/// exactly one selected row; the preview box shows the selected row's thumbnail or the
		/// placeholder.
		/// </summary>
		private void validateInput()
		{
			if((dgvFilesList.Rows.Count>0)
				&&(txtOutputLocation.Text.Trim().Length>0)
			 	&&(cbWriterList.SelectedIndex>=0)
			 	&&(currentWriter!=null)
			  )
			{
				cmdStart.Enabled=true;
			}
			else
			{
				cmdStart.Enabled=false;
			}
			if(dgvFilesList.SelectedRows.Count==1)
			{
				if(dgvFilesList.SelectedRows[0].Cells[2].Value==null)
				{
					pbPreview.Image=imgNotAvailable;
				}
				else
				{
					pbPreview.Image=(Image)dgvFilesList.SelectedRows[0].Cells[2].Value;
				}
				cmdPreviewResult.Enabled=true;
			}
			else
			{
				cmdPreviewResult.Enabled=false;
			}
			if(dgvFilesList.SelectedRows.Count>0)
			{
				cmdDeleteFile.Enabled=true;
			}
			else
			{
				cmdDeleteFile.Enabled=false;
			}
			if(dgvImageModifiers.Rows.Count>0)
			{
				cmdSavePresetAs.Enabled=true;
			}
			else
			{
				cmdSavePresetAs.Enabled=false;
			}
			
			if(dgvImageModifiers.SelectedRows.Count==1)
			{
				// Up is disabled on the first row and Down on the last, so the move handlers never
				// index past either end.
				if(dgvImageModifiers.SelectedRows[0].Equals(dgvImageModifiers.Rows[0]))
				{
					cmdMoveModifierUp.Enabled=false;
				}
				else
				{
					cmdMoveModifierUp.Enabled=true;
				}
				if(dgvImageModifiers.SelectedRows[0].Equals(dgvImageModifiers.Rows[dgvImageModifiers.Rows.Count-1]))
				{
					cmdMoveModifierDown.Enabled=false;
				}
				else
				{
					cmdMoveModifierDown.Enabled=true;
				}
				cmdEditModifier.Enabled=true;
			}
			else
			{
				cmdMoveModifierDown.Enabled=false;
				cmdMoveModifierUp.Enabled=false;
				cmdEditModifier.Enabled=false;
			}
			if(dgvImageModifiers.SelectedRows.Count>=1)
			{
				cmdDeleteModifier.Enabled=true;
			}
			else
			{
				cmdDeleteModifier.Enabled=false;
			}
		}
		
		void DgvFilesListRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			validateInput();
		}
		
		void DgvImageModifiersKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Delete)
			{
				deleteModifiers();
			}
			validateInput();
		}
		
		private void deleteModifiers()
		{
			
			foreach (DataGridViewRow dgvRow in dgvImageModifiers.SelectedRows)
			{
				dgvImageModifiers.Rows.Remove(dgvRow);
			}
		}
		
		void DgvImageModifiersRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			validateInput();
		}
		
		void DgvImageModifiersRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			validateInput();
		}
		
		void TxtOutputLocationTextChanged(object sender, EventArgs e)
		{
			validateInput();
		}
		
		void CmdStartClick(object sender, EventArgs e)
		{
			if(MessageBox.Show("This action will replace existing files with same name in the destination folder!! Do you want to continue?","Warning",MessageBoxButtons.YesNo)== DialogResult.No)
			{
				return;
			}
			disableUI();
			// The grids are disabled too, since the worker thread reads their rows while it runs.
			dgvFilesList.Enabled=false;
			dgvImageModifiers.Enabled=false;
			cmdStop.Visible=true;
			// Progress is counted in files, matching the 1-based file number the worker reports.
			pgbProgress.Maximum=dgvFilesList.Rows.Count;
			
			ImageProcesserWorker imgWorker=new ImageProcesserWorker(this);
			ImageProcesserWorkerThread=new System.Threading.Thread(new System.Threading.ThreadStart(imgWorker.work));
			ImageProcesserWorkerThread.Start();
		}
		
		/// <summary>
		/// Called on the UI thread at the end of a batch, by the worker through Invoke or by
		/// CmdStopClick; clears the thread field, restores the UI and reports the result.
		/// </summary>
		public void ProcessFilesComplete(bool isSuccessful,string Message)
		{
			ImageProcesserWorkerThread=null;
			
			enableUI();
			dgvFilesList.Enabled=true;
			dgvImageModifiers.Enabled=true;
			cmdStop.Visible=false;
			MessageBoxIcon mbIcon;
			if(isSuccessful)
			{
				mbIcon=MessageBoxIcon.Information;
			}
			else
			{
				mbIcon=MessageBoxIcon.Error;
			}
			MessageBox.Show(Message,"Processing Result",MessageBoxButtons.OK,mbIcon);
			
			lblStatus.Text="Ready";
			pgbProgress.Value=0;
		}
		
		public void UpdateProcessingProgress(int progress,string Message)
		{
			pgbProgress.Value=progress;
			lblStatus.Text = Message;
			// Repaints at once so status text shows between files.
			Refresh();
		}
		
		void DgvImageModifiersSelectionChanged(object sender, EventArgs e)
		{
			validateInput();
		}
		
		void CmdMoveModifierUpClick(object sender, EventArgs e)
		{
			if(dgvImageModifiers.SelectedRows.Count==1)
			{
				int selectedRowIndex=dgvImageModifiers.SelectedRows[0].Index;
				// Swaps with the row above by moving that row below the selection: with the
				// selection at index 2, row 1 is removed, the selection slides to 1, and the old
				// row 1 goes back in at 2.
				DataGridViewRow prevRow=dgvImageModifiers.Rows[selectedRowIndex-1];
				dgvImageModifiers.Rows.Remove(prevRow);
				dgvImageModifiers.Rows.Insert(selectedRowIndex,prevRow);
			}
			validateInput();
		}
		
		void CmdMoveModifierDownClick(object sender, EventArgs e)
		{
			if(dgvImageModifiers.SelectedRows.Count==1)
			{
				int selectedRowIndex=dgvImageModifiers.SelectedRows[0].Index;
				// Moves the row below up into the selection's index, pushing the selection down
				// one, e.g. from 2 to 3.
				DataGridViewRow nextRow=dgvImageModifiers.Rows[selectedRowIndex+1];
				dgvImageModifiers.Rows.Remove(nextRow);
				dgvImageModifiers.Rows.Insert(selectedRowIndex,nextRow);
			}
			validateInput();
		}
		
		void CmdDeleteModifierClick(object sender, EventArgs e)
		{
			deleteModifiers();
			validateInput();
		}
		
		void DgvImageModifiersCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if(e.RowIndex!=-1)
			{
				editModifier((ImageModifier)dgvImageModifiers.Rows[e.RowIndex].Cells[0].Value);
			}
		}
		
		private void editModifier(ImageModifier imgModifier)
		{
			AddImageModifierForm addFrm=new AddImageModifierForm(this,imgModifier);
			addFrm.ShowDialog();
		
			addFrm.Dispose();
		}
		
		void CmdStopClick(object sender, EventArgs e)
		{
			if(ImageProcesserWorkerThread!=null)
			{
				// The worker is frozen while the user decides; it is resumed before Abort, and the
				// form is reset here because the aborted worker never reports back.
				ImageProcesserWorkerThread.Suspend();
				if(MessageBox.Show("Stop Processing?","Confirmation",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
				{
					ImageProcesserWorkerThread.Resume();
					ImageProcesserWorkerThread.Abort();
					ImageProcesserWorkerThread=null;
					ProcessFilesComplete(false,"Operation aborted by user");
				}
				else
				{
					ImageProcesserWorkerThread.Resume();
				}
			}
		}
		
		void CmdEditModifierClick(object sender, EventArgs e)
		{
			editModifier((ImageModifier)dgvImageModifiers.SelectedRows[0].Cells[0].Value);
		}
		
		/// <summary>
		/// Batch job run on ImageProcesserWorkerThread. For each file in grid order it loads the
		/// image, applies each modifier in grid order, then saves through the current writer:
		/// FirstImageStart before the first save, Save for every file, LastImageComplete after the
		/// last. The first error stops the batch, and the outcome is posted to ProcessFilesComplete
		/// through Invoke.
		/// </summary>
		public class ImageProcesserWorker
		{
			MainForm mainForm;
			public ImageProcesserWorker(MainForm _mainForm)
			{
				mainForm=_mainForm;
			}
			public void work()
			{
				string errMsg="Process Completed Successfully!";
				bool noError=true;
				string curFile="";
				string fileName="";
				
				// Normalises '/' to the platform separator and writes the result back to the box. A
				// trailing separator is then dropped, so "/tmp/out/" becomes "/tmp/out".
				// The box is set on the UI thread, where its TextChanged handler runs.
				mainForm.Invoke(new MethodInvoker(delegate { mainForm.txtOutputLocation.Text=mainForm.txtOutputLocation.Text.Trim().Replace('/',Path.DirectorySeparatorChar); }));
				string outPath=mainForm.txtOutputLocation.Text.Trim();
				if(outPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					outPath=outPath.Substring(0,outPath.Length-1);
				}
				
				//create output directory if non existent
				if(!Directory.Exists(outPath))
				{
					try
					{
						Directory.CreateDirectory(outPath);
					}
					catch(Exception ex)
					{
						errMsg=ex.Message;
						noError=false;
					}
				}
				if(noError)
				{
					int curFileNum=1;
					UpdateProcessingProgressDelegate UpdateProcessingProgress=new UpdateProcessingProgressDelegate(mainForm.UpdateProcessingProgress);
					try
					{
						Image resultImg;
						foreach (DataGridViewRow dgvRow in mainForm.dgvFilesList.Rows)
						{
							curFile=dgvRow.Cells[1].Value.ToString();
							// The value is the 1-based file number, which drives the progress bar
							// up to the row count set in CmdStartClick.
							mainForm.Invoke(UpdateProcessingProgress,new object[] { curFileNum, "Processing file"+curFile});
							Image curImg=Image.FromFile((string)dgvRow.Cells[1].Value);	
							
							// Metadata of the loaded file, carried along the chain as in
							// PreviewResult.
							System.Drawing.Imaging.PropertyItem[] propertyItems=curImg.PropertyItems;
							
							foreach (DataGridViewRow dgvRowImage in mainForm.dgvImageModifiers.Rows) 
							{
								Plugin.Plugin plugin=((ImageModifier)dgvRowImage.Cells[0].Value).GetPlugin();
								mainForm.Invoke(UpdateProcessingProgress,new object[] { curFileNum, "Processing file"+curFile+" using plugin "+plugin.GetName()});
								try
								{
									if(!plugin.Execute(curImg,new FileInfo((string)dgvRow.Cells[1].Value),((ImageModifier)dgvRowImage.Cells[0].Value).GetParameters(),out resultImg, out errMsg))
									{
										throw new Exception(errMsg);
									}
								}
								catch(Exception ex)
								{
									// A failing plug-in ends the whole batch; files already saved
									// stay in the output folder.
									errMsg="Error Processing file "+dgvRow.Cells[0].Value +" using plugin "+plugin.GetName()+" : "+ex.Message;
									noError=false;
									break;
								}
								
								
								// The image a plug-in replaced is freed, unless it was handed back.
								if(resultImg!=curImg)
								{
									curImg.Dispose();
								}
								curImg=resultImg;
								// Results without property items get the last known ones copied
								// in, otherwise the new ones become the ones carried forward.
								if(curImg.PropertyItems==null || curImg.PropertyItems.Length==0)
								{
									foreach (System.Drawing.Imaging.PropertyItem p in propertyItems){
										try
										{
											curImg.SetPropertyItem(p);
										}
										catch(Exception)
										{
											// Mono's libgdiplus refuses property items on a bitmap made in memory, so there the
											// metadata is dropped instead of stopping the chain.
										}
									}
								}
								else
								{
									propertyItems=curImg.PropertyItems;
								}
							}
							if(!noError)
							{
								break;
							}
							int dotPos=dgvRow.Cells[0].Value.ToString().LastIndexOf(".");
							// The output name is the file name without its last extension, e.g.
							// "holiday.photo.jpg" becomes "holiday.photo"; the writer chooses the
							// final name from it.
							fileName=dgvRow.Cells[0].Value.ToString().Substring(0,dotPos);
							
							// FirstImageStart is called only for file number 1, so a writer can
							// prepare once per batch.
							if(curFileNum==1)
							{
								if(!mainForm.getCurrentWriter().FirstImageStart(outPath,fileName,out errMsg))
								{
									throw new Exception(errMsg);
								}
							}
							if(!mainForm.getCurrentWriter().Save(curImg,outPath,fileName,out errMsg))
							{
								throw new Exception(errMsg);
							}
							curImg.Dispose();
							curFileNum++;
						}
					}
					catch(Exception ex)
					{
						// Writer failures and exceptions from loading a file land here, labelled
						// with the full path of the file being handled.
						errMsg="Error Processing file "+curFile+" : "+ex.Message;
						noError=false;
					}
				}
				if(noError)
				{
					// LastImageComplete runs only when every file succeeded, and receives the last
					// file's name. Its failure message is the result.
					if(mainForm.getCurrentWriter().LastImageComplete(outPath,fileName,out errMsg))
					{
						errMsg="Processed all images successfully";
					}
					else
					{
						noError=false;
					}
				}
				
				mainForm.Invoke(new ProcessFilesCompleteDelegate(mainForm.ProcessFilesComplete),new object[] { noError, errMsg});
			}
		}
		
		void CmdSavePresetAsClick(object sender, EventArgs e)
		{
			SavePreset savePresetFrm=new SavePreset(this);
			savePresetFrm.ShowDialog();

			savePresetFrm.Dispose();
			savePresetFrm=null;
		}
		
		/// <summary>
		/// Collects the modifiers in grid order and stores them with the current writer under the
		/// given name, then writes the serialized collection over the presets file; passing it
		/// through XmlDocument means malformed output throws before the file is written.
		/// </summary>
		public void SavePreset(string presetName)
		{
			List<ImageModifier> imgModifiers=new List<ImageModifier>();
			foreach (DataGridViewRow dgvRow in dgvImageModifiers.Rows)
			{
				imgModifiers.Add((ImageModifier)dgvRow.Cells[0].Value);
			}
			
			presets.SavePreset(presetName, imgModifiers.ToArray(), currentWriter);
			
			XmlDocument tempDoc=new XmlDocument();
			tempDoc.LoadXml(presets.Serialize());
			tempDoc.Save(PresetXMLPath);
		}
		
		public string[] getPresetNames()
		{
			return presets.getPresetNames();
		}
		
		void CmdLoadPresetClick(object sender, EventArgs e)
		{
			LoadPreset loadPresetFrm=new LoadPreset(this);
			loadPresetFrm.ShowDialog();

			loadPresetFrm.Dispose();
			loadPresetFrm=null;
		}
		
		/// <summary>
		/// Replaces the modifier grid with the preset's modifiers, then selects the combo box
		/// writer whose runtime type matches the preset's writer and copies that writer's
		/// parameters onto it.
		/// </summary>
		public void loadPreset(string presetName)
		{
			Preset tempPreset=presets.getPreset(presetName);
			ImageModifier[] imgModifiers=tempPreset.GetModifiers();
			
			if(imgModifiers==null)
			{
				MessageBox.Show("Cannot find preset: "+presetName);
			}
			else
			{
				// Clearing the grid raises RowsRemoved and adding raises RowsAdded, both
				// re-running validateInput.
				dgvImageModifiers.Rows.Clear();
				foreach (ImageModifier imgM in imgModifiers)
				{
					object[] o=new object[1];
					o[0]=imgM;
					dgvImageModifiers.Rows.Add(o);
				}
			}
			
			OPlugin writer=tempPreset.GetWriter();
			if(writer!=null)
			{
				for (int i=0; i<cbWriterList.Items.Count;i++)
				{
					if(cbWriterList.Items[i].GetType().Equals(writer.GetType()))
					{
						// Changing the selection fires SelectedIndexChanged first, so
						// currentWriter already points at this writer when its parameters are set.
						cbWriterList.SelectedIndex=i;
						((OPlugin)cbWriterList.SelectedItem).SetParameters(writer.GetParameters());
					}
				}
			}
		}
		
		void CmdConfigureWriterClick(object sender, EventArgs e)
		{
			((OPlugin)cbWriterList.SelectedItem).SetParameters(((OPlugin)cbWriterList.SelectedItem).GetParameters());
			((OPlugin)cbWriterList.SelectedItem).Setup();
		}
		
		void CbWriterListSelectedIndexChanged(object sender, EventArgs e)
		{
			if(cbWriterList.SelectedIndex>=0)
			{
				currentWriter=(OPlugin)cbWriterList.SelectedItem;
				cmdConfigureWriter.Enabled=true;
			}
			else
			{
				currentWriter=null;
				cmdConfigureWriter.Enabled=false;
			}
			validateInput();
		}
		
		public OPlugin getCurrentWriter()
		{
			return currentWriter;
		}
		
		void CmdPreviewResultClick(object sender, EventArgs e)
		{
			PreviewResult();
		}
		
		void CmdClearAllFileClick(object sender, EventArgs e)
		{
			if(MessageBox.Show("Are you sure to remove all files in the list?","Confirmation",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
			{
				// Clearing raises RowsRemoved, so validateInput disables Start when the list
				// becomes empty.
				dgvFilesList.Rows.Clear();
			}
		}
		
		void CmdDeleteFileClick(object sender, EventArgs e)
		{
			removeSelectedFileFromList();
		}
		
		void CmdSetDefaultClick(object sender, EventArgs e)
		{
			if(MessageBox.Show("Are you to set the directory \""+txtOutputLocation.Text+"\" as default output location?","Confirmation",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
			{
				// The trimmed path is saved and is loaded into the output box at the next start.
				systemConfig.setConfig("defaultoutdir",txtOutputLocation.Text.Trim());
				systemConfig.saveConfig();
			}
		}
		
		void CmdDonateClick(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(new ProcessStartInfo() {CreateNoWindow=true,FileName="iexplore.exe",Arguments="https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID"});
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.dgvFilesList = new System.Windows.Forms.DataGridView();
			this.FileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.BigThumbnail = new System.Windows.Forms.DataGridViewImageColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.cmdAddFiles = new System.Windows.Forms.Button();
			this.pbPreview = new System.Windows.Forms.PictureBox();
			this.pgbProgress = new System.Windows.Forms.ProgressBar();
			this.pbQuickPreview = new System.Windows.Forms.PictureBox();
			this.chkQuickPreview = new System.Windows.Forms.CheckBox();
			this.dgvImageModifiers = new System.Windows.Forms.DataGridView();
			this.SelectedModifiers = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.cmdAddModifier = new System.Windows.Forms.Button();
			this.txtOutputLocation = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmdOutputLocationBrowse = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.cmdStart = new System.Windows.Forms.Button();
			this.lblStatus = new System.Windows.Forms.Label();
			this.cmdMoveModifierUp = new System.Windows.Forms.Button();
			this.cmdMoveModifierDown = new System.Windows.Forms.Button();
			this.cmdDeleteModifier = new System.Windows.Forms.Button();
			this.cmdStop = new System.Windows.Forms.Button();
			this.cmdEditModifier = new System.Windows.Forms.Button();
			this.cmdSavePresetAs = new System.Windows.Forms.Button();
			this.cmdLoadPreset = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cmdSetDefault = new System.Windows.Forms.Button();
			this.cmdConfigureWriter = new System.Windows.Forms.Button();
			this.cbWriterList = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmdPreviewResult = new System.Windows.Forms.Button();
			this.lblGenerating = new System.Windows.Forms.Label();
			this.cmdClearAllFile = new System.Windows.Forms.Button();
			this.cmdDeleteFile = new System.Windows.Forms.Button();
			this.cmdDonate = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgvFilesList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbQuickPreview)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvImageModifiers)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgvFilesList
			// 
			this.dgvFilesList.AllowDrop = true;
			this.dgvFilesList.AllowUserToAddRows = false;
			this.dgvFilesList.AllowUserToDeleteRows = false;
			this.dgvFilesList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvFilesList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
									this.FileName,
									this.FilePath,
									this.BigThumbnail});
			this.dgvFilesList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgvFilesList.Location = new System.Drawing.Point(16, 52);
			this.dgvFilesList.Margin = new System.Windows.Forms.Padding(4);
			this.dgvFilesList.Name = "dgvFilesList";
			this.dgvFilesList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvFilesList.Size = new System.Drawing.Size(681, 209);
			this.dgvFilesList.TabIndex = 0;
			this.dgvFilesList.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvFilesListCellMouseLeave);
			this.dgvFilesList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.DgvFilesListMouseDoubleClick);
			this.dgvFilesList.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvFilesListCellMouseEnter);
			this.dgvFilesList.DragEnter += new System.Windows.Forms.DragEventHandler(this.DgvFilesListDragEnter);
			this.dgvFilesList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DgvFilesListKeyDown);
			this.dgvFilesList.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.DgvFilesListRowsRemoved);
			this.dgvFilesList.SelectionChanged += new System.EventHandler(this.DgvFilesListSelectionChanged);
			this.dgvFilesList.DragDrop += new System.Windows.Forms.DragEventHandler(this.DgvFilesListDragDrop);
			// 
			// FileName
			// 
			this.FileName.HeaderText = "File Name";
			this.FileName.Name = "FileName";
			this.FileName.ReadOnly = true;
			this.FileName.Width = 150;
			// 
			// FilePath
			// 
			this.FilePath.HeaderText = "Location";
			this.FilePath.Name = "FilePath";
			this.FilePath.ReadOnly = true;
			this.FilePath.Width = 318;
			// 
			// BigThumbnail
			// 
			this.BigThumbnail.HeaderText = "Thumbnail";
			this.BigThumbnail.Name = "BigThumbnail";
			this.BigThumbnail.ReadOnly = true;
			this.BigThumbnail.Visible = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 11);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(297, 37);
			this.label1.TabIndex = 1;
			this.label1.Text = "Drag and Drop images to the box below of click Add Files button";
			// 
			// cmdAddFiles
			// 
			this.cmdAddFiles.Location = new System.Drawing.Point(609, 15);
			this.cmdAddFiles.Margin = new System.Windows.Forms.Padding(4);
			this.cmdAddFiles.Name = "cmdAddFiles";
			this.cmdAddFiles.Size = new System.Drawing.Size(88, 28);
			this.cmdAddFiles.TabIndex = 2;
			this.cmdAddFiles.Text = "Add Files";
			this.cmdAddFiles.UseVisualStyleBackColor = true;
			this.cmdAddFiles.Click += new System.EventHandler(this.CmdAddFilesClick);
			// 
			// pbPreview
			// 
			this.pbPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbPreview.Image = ((System.Drawing.Image)(resources.GetObject("pbPreview.Image")));
			this.pbPreview.Location = new System.Drawing.Point(705, 15);
			this.pbPreview.Margin = new System.Windows.Forms.Padding(4);
			this.pbPreview.Name = "pbPreview";
			this.pbPreview.Size = new System.Drawing.Size(266, 246);
			this.pbPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbPreview.TabIndex = 3;
			this.pbPreview.TabStop = false;
			// 
			// pgbProgress
			// 
			this.pgbProgress.Location = new System.Drawing.Point(3, 647);
			this.pgbProgress.Margin = new System.Windows.Forms.Padding(4);
			this.pgbProgress.Name = "pgbProgress";
			this.pgbProgress.Size = new System.Drawing.Size(969, 28);
			this.pgbProgress.TabIndex = 4;
			// 
			// pbQuickPreview
			// 
			this.pbQuickPreview.BackColor = System.Drawing.Color.Transparent;
			this.pbQuickPreview.Location = new System.Drawing.Point(764, 430);
			this.pbQuickPreview.Margin = new System.Windows.Forms.Padding(4);
			this.pbQuickPreview.Name = "pbQuickPreview";
			this.pbQuickPreview.Size = new System.Drawing.Size(200, 185);
			this.pbQuickPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbQuickPreview.TabIndex = 5;
			this.pbQuickPreview.TabStop = false;
			this.pbQuickPreview.Visible = false;
			// 
			// chkQuickPreview
			// 
			this.chkQuickPreview.Checked = true;
			this.chkQuickPreview.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkQuickPreview.Location = new System.Drawing.Point(292, 11);
			this.chkQuickPreview.Margin = new System.Windows.Forms.Padding(4);
			this.chkQuickPreview.Name = "chkQuickPreview";
			this.chkQuickPreview.Size = new System.Drawing.Size(133, 37);
			this.chkQuickPreview.TabIndex = 6;
			this.chkQuickPreview.Text = "Enable Quick view";
			this.chkQuickPreview.UseVisualStyleBackColor = true;
			// 
			// dgvImageModifiers
			// 
			this.dgvImageModifiers.AllowUserToAddRows = false;
			this.dgvImageModifiers.AllowUserToDeleteRows = false;
			this.dgvImageModifiers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvImageModifiers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
									this.SelectedModifiers});
			this.dgvImageModifiers.Location = new System.Drawing.Point(16, 308);
			this.dgvImageModifiers.Margin = new System.Windows.Forms.Padding(4);
			this.dgvImageModifiers.Name = "dgvImageModifiers";
			this.dgvImageModifiers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvImageModifiers.Size = new System.Drawing.Size(900, 215);
			this.dgvImageModifiers.TabIndex = 7;
			this.dgvImageModifiers.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.DgvImageModifiersRowsAdded);
			this.dgvImageModifiers.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DgvImageModifiersCellMouseDoubleClick);
			this.dgvImageModifiers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DgvImageModifiersKeyDown);
			this.dgvImageModifiers.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.DgvImageModifiersRowsRemoved);
			this.dgvImageModifiers.SelectionChanged += new System.EventHandler(this.DgvImageModifiersSelectionChanged);
			// 
			// SelectedModifiers
			// 
			this.SelectedModifiers.HeaderText = "Selected Image Modifiers";
			this.SelectedModifiers.Name = "SelectedModifiers";
			this.SelectedModifiers.ReadOnly = true;
			this.SelectedModifiers.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.SelectedModifiers.Width = 600;
			// 
			// cmdAddModifier
			// 
			this.cmdAddModifier.Location = new System.Drawing.Point(872, 272);
			this.cmdAddModifier.Margin = new System.Windows.Forms.Padding(4);
			this.cmdAddModifier.Name = "cmdAddModifier";
			this.cmdAddModifier.Size = new System.Drawing.Size(100, 28);
			this.cmdAddModifier.TabIndex = 8;
			this.cmdAddModifier.Text = "Add Modifier";
			this.cmdAddModifier.UseVisualStyleBackColor = true;
			this.cmdAddModifier.Click += new System.EventHandler(this.CmdAddModifierClick);
			// 
			// txtOutputLocation
			// 
			this.txtOutputLocation.Location = new System.Drawing.Point(8, 47);
			this.txtOutputLocation.Margin = new System.Windows.Forms.Padding(4);
			this.txtOutputLocation.Name = "txtOutputLocation";
			this.txtOutputLocation.Size = new System.Drawing.Size(459, 22);
			this.txtOutputLocation.TabIndex = 9;
			this.txtOutputLocation.TextChanged += new System.EventHandler(this.TxtOutputLocationTextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 21);
			this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(153, 17);
			this.label2.TabIndex = 10;
			this.label2.Text = "Save output to folder:";
			// 
			// cmdOutputLocationBrowse
			// 
			this.cmdOutputLocationBrowse.Location = new System.Drawing.Point(368, 15);
			this.cmdOutputLocationBrowse.Margin = new System.Windows.Forms.Padding(4);
			this.cmdOutputLocationBrowse.Name = "cmdOutputLocationBrowse";
			this.cmdOutputLocationBrowse.Size = new System.Drawing.Size(100, 28);
			this.cmdOutputLocationBrowse.TabIndex = 11;
			this.cmdOutputLocationBrowse.Text = "Browse";
			this.cmdOutputLocationBrowse.UseVisualStyleBackColor = true;
			this.cmdOutputLocationBrowse.Click += new System.EventHandler(this.CmdOutputLocationBrowseClick);
			// 
			// cmdStart
			// 
			this.cmdStart.Location = new System.Drawing.Point(872, 577);
			this.cmdStart.Margin = new System.Windows.Forms.Padding(4);
			this.cmdStart.Name = "cmdStart";
			this.cmdStart.Size = new System.Drawing.Size(100, 28);
			this.cmdStart.TabIndex = 12;
			this.cmdStart.Text = "Go!";
			this.cmdStart.UseVisualStyleBackColor = true;
			this.cmdStart.Click += new System.EventHandler(this.CmdStartClick);
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(3, 615);
			this.lblStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(969, 28);
			this.lblStatus.TabIndex = 13;
			// 
			// cmdMoveModifierUp
			// 
			this.cmdMoveModifierUp.Enabled = false;
			this.cmdMoveModifierUp.Location = new System.Drawing.Point(924, 308);
			this.cmdMoveModifierUp.Margin = new System.Windows.Forms.Padding(4);
			this.cmdMoveModifierUp.Name = "cmdMoveModifierUp";
			this.cmdMoveModifierUp.Size = new System.Drawing.Size(33, 31);
			this.cmdMoveModifierUp.TabIndex = 17;
			this.cmdMoveModifierUp.Text = "^";
			this.cmdMoveModifierUp.UseVisualStyleBackColor = true;
			this.cmdMoveModifierUp.Click += new System.EventHandler(this.CmdMoveModifierUpClick);
			// 
			// cmdMoveModifierDown
			// 
			this.cmdMoveModifierDown.Enabled = false;
			this.cmdMoveModifierDown.Location = new System.Drawing.Point(924, 495);
			this.cmdMoveModifierDown.Margin = new System.Windows.Forms.Padding(4);
			this.cmdMoveModifierDown.Name = "cmdMoveModifierDown";
			this.cmdMoveModifierDown.Size = new System.Drawing.Size(33, 31);
			this.cmdMoveModifierDown.TabIndex = 18;
			this.cmdMoveModifierDown.Text = "V";
			this.cmdMoveModifierDown.UseVisualStyleBackColor = true;
			this.cmdMoveModifierDown.Click += new System.EventHandler(this.CmdMoveModifierDownClick);
			// 
			// cmdDeleteModifier
			// 
			this.cmdDeleteModifier.Enabled = false;
			this.cmdDeleteModifier.Location = new System.Drawing.Point(924, 378);
			this.cmdDeleteModifier.Margin = new System.Windows.Forms.Padding(4);
			this.cmdDeleteModifier.Name = "cmdDeleteModifier";
			this.cmdDeleteModifier.Size = new System.Drawing.Size(33, 31);
			this.cmdDeleteModifier.TabIndex = 19;
			this.cmdDeleteModifier.Text = "X";
			this.cmdDeleteModifier.UseVisualStyleBackColor = true;
			this.cmdDeleteModifier.Click += new System.EventHandler(this.CmdDeleteModifierClick);
			// 
			// cmdStop
			// 
			this.cmdStop.Location = new System.Drawing.Point(872, 545);
			this.cmdStop.Margin = new System.Windows.Forms.Padding(4);
			this.cmdStop.Name = "cmdStop";
			this.cmdStop.Size = new System.Drawing.Size(100, 28);
			this.cmdStop.TabIndex = 20;
			this.cmdStop.Text = "Stop";
			this.cmdStop.UseVisualStyleBackColor = true;
			this.cmdStop.Visible = false;
			this.cmdStop.Click += new System.EventHandler(this.CmdStopClick);
			// 
			// cmdEditModifier
			// 
			this.cmdEditModifier.BackColor = System.Drawing.Color.Transparent;
			this.cmdEditModifier.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.cmdEditModifier.Enabled = false;
			this.cmdEditModifier.Image = ((System.Drawing.Image)(resources.GetObject("cmdEditModifier.Image")));
			this.cmdEditModifier.Location = new System.Drawing.Point(924, 414);
			this.cmdEditModifier.Margin = new System.Windows.Forms.Padding(4);
			this.cmdEditModifier.Name = "cmdEditModifier";
			this.cmdEditModifier.Size = new System.Drawing.Size(33, 31);
			this.cmdEditModifier.TabIndex = 21;
			this.cmdEditModifier.UseVisualStyleBackColor = false;
			this.cmdEditModifier.Click += new System.EventHandler(this.CmdEditModifierClick);
			// 
			// cmdSavePresetAs
			// 
			this.cmdSavePresetAs.Enabled = false;
			this.cmdSavePresetAs.Location = new System.Drawing.Point(743, 272);
			this.cmdSavePresetAs.Margin = new System.Windows.Forms.Padding(4);
			this.cmdSavePresetAs.Name = "cmdSavePresetAs";
			this.cmdSavePresetAs.Size = new System.Drawing.Size(121, 28);
			this.cmdSavePresetAs.TabIndex = 22;
			this.cmdSavePresetAs.Text = "Save As Preset";
			this.cmdSavePresetAs.UseVisualStyleBackColor = true;
			this.cmdSavePresetAs.Click += new System.EventHandler(this.CmdSavePresetAsClick);
			// 
			// cmdLoadPreset
			// 
			this.cmdLoadPreset.Location = new System.Drawing.Point(633, 272);
			this.cmdLoadPreset.Margin = new System.Windows.Forms.Padding(4);
			this.cmdLoadPreset.Name = "cmdLoadPreset";
			this.cmdLoadPreset.Size = new System.Drawing.Size(101, 28);
			this.cmdLoadPreset.TabIndex = 23;
			this.cmdLoadPreset.Text = "Load Preset";
			this.cmdLoadPreset.UseVisualStyleBackColor = true;
			this.cmdLoadPreset.Click += new System.EventHandler(this.CmdLoadPresetClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cmdSetDefault);
			this.groupBox1.Controls.Add(this.cmdConfigureWriter);
			this.groupBox1.Controls.Add(this.cbWriterList);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.txtOutputLocation);
			this.groupBox1.Controls.Add(this.cmdOutputLocationBrowse);
			this.groupBox1.Location = new System.Drawing.Point(16, 530);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox1.Size = new System.Drawing.Size(848, 81);
			this.groupBox1.TabIndex = 24;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Output";
			// 
			// cmdSetDefault
			// 
			this.cmdSetDefault.Location = new System.Drawing.Point(249, 15);
			this.cmdSetDefault.Margin = new System.Windows.Forms.Padding(4);
			this.cmdSetDefault.Name = "cmdSetDefault";
			this.cmdSetDefault.Size = new System.Drawing.Size(111, 28);
			this.cmdSetDefault.TabIndex = 15;
			this.cmdSetDefault.Text = "Set as Default";
			this.cmdSetDefault.UseVisualStyleBackColor = true;
			this.cmdSetDefault.Click += new System.EventHandler(this.CmdSetDefaultClick);
			// 
			// cmdConfigureWriter
			// 
			this.cmdConfigureWriter.Enabled = false;
			this.cmdConfigureWriter.Location = new System.Drawing.Point(740, 15);
			this.cmdConfigureWriter.Margin = new System.Windows.Forms.Padding(4);
			this.cmdConfigureWriter.Name = "cmdConfigureWriter";
			this.cmdConfigureWriter.Size = new System.Drawing.Size(100, 28);
			this.cmdConfigureWriter.TabIndex = 14;
			this.cmdConfigureWriter.Text = "Configure";
			this.cmdConfigureWriter.UseVisualStyleBackColor = true;
			this.cmdConfigureWriter.Click += new System.EventHandler(this.CmdConfigureWriterClick);
			// 
			// cbWriterList
			// 
			this.cbWriterList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbWriterList.FormattingEnabled = true;
			this.cbWriterList.Location = new System.Drawing.Point(476, 46);
			this.cbWriterList.Margin = new System.Windows.Forms.Padding(4);
			this.cbWriterList.Name = "cbWriterList";
			this.cbWriterList.Size = new System.Drawing.Size(363, 24);
			this.cbWriterList.TabIndex = 13;
			this.cbWriterList.SelectedIndexChanged += new System.EventHandler(this.CbWriterListSelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(476, 20);
			this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(121, 23);
			this.label3.TabIndex = 12;
			this.label3.Text = "Using this writer:";
			// 
			// cmdPreviewResult
			// 
			this.cmdPreviewResult.Enabled = false;
			this.cmdPreviewResult.Location = new System.Drawing.Point(16, 272);
			this.cmdPreviewResult.Margin = new System.Windows.Forms.Padding(4);
			this.cmdPreviewResult.Name = "cmdPreviewResult";
			this.cmdPreviewResult.Size = new System.Drawing.Size(119, 28);
			this.cmdPreviewResult.TabIndex = 25;
			this.cmdPreviewResult.Text = "Preview Result";
			this.cmdPreviewResult.UseVisualStyleBackColor = true;
			this.cmdPreviewResult.Click += new System.EventHandler(this.CmdPreviewResultClick);
			// 
			// lblGenerating
			// 
			this.lblGenerating.BackColor = System.Drawing.Color.White;
			this.lblGenerating.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblGenerating.Font = new System.Drawing.Font("Microsoft Sans Serif", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGenerating.ForeColor = System.Drawing.Color.Blue;
			this.lblGenerating.Location = new System.Drawing.Point(231, 227);
			this.lblGenerating.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblGenerating.Name = "lblGenerating";
			this.lblGenerating.Size = new System.Drawing.Size(466, 168);
			this.lblGenerating.TabIndex = 26;
			this.lblGenerating.Text = "Generating Preview";
			this.lblGenerating.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblGenerating.Visible = false;
			// 
			// cmdClearAllFile
			// 
			this.cmdClearAllFile.Location = new System.Drawing.Point(433, 15);
			this.cmdClearAllFile.Margin = new System.Windows.Forms.Padding(4);
			this.cmdClearAllFile.Name = "cmdClearAllFile";
			this.cmdClearAllFile.Size = new System.Drawing.Size(88, 28);
			this.cmdClearAllFile.TabIndex = 27;
			this.cmdClearAllFile.Text = "Clear List";
			this.cmdClearAllFile.UseVisualStyleBackColor = true;
			this.cmdClearAllFile.Click += new System.EventHandler(this.CmdClearAllFileClick);
			// 
			// cmdDeleteFile
			// 
			this.cmdDeleteFile.Location = new System.Drawing.Point(521, 15);
			this.cmdDeleteFile.Margin = new System.Windows.Forms.Padding(4);
			this.cmdDeleteFile.Name = "cmdDeleteFile";
			this.cmdDeleteFile.Size = new System.Drawing.Size(88, 28);
			this.cmdDeleteFile.TabIndex = 28;
			this.cmdDeleteFile.Text = "Remove";
			this.cmdDeleteFile.UseVisualStyleBackColor = true;
			this.cmdDeleteFile.Click += new System.EventHandler(this.CmdDeleteFileClick);
			// 
			// cmdDonate
			// 
			this.cmdDonate.Location = new System.Drawing.Point(315, 272);
			this.cmdDonate.Margin = new System.Windows.Forms.Padding(4);
			this.cmdDonate.Name = "cmdDonate";
			this.cmdDonate.Size = new System.Drawing.Size(155, 28);
			this.cmdDonate.TabIndex = 29;
			this.cmdDonate.Text = "I like it! Let's Donate!";
			this.cmdDonate.UseVisualStyleBackColor = true;
			this.cmdDonate.Click += new System.EventHandler(this.CmdDonateClick);
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(980, 679);
			this.Controls.Add(this.lblGenerating);
			this.Controls.Add(this.cmdDonate);
			this.Controls.Add(this.cmdDeleteFile);
			this.Controls.Add(this.cmdClearAllFile);
			this.Controls.Add(this.cmdPreviewResult);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.cmdLoadPreset);
			this.Controls.Add(this.cmdSavePresetAs);
			this.Controls.Add(this.cmdEditModifier);
			this.Controls.Add(this.cmdStop);
			this.Controls.Add(this.cmdDeleteModifier);
			this.Controls.Add(this.cmdMoveModifierDown);
			this.Controls.Add(this.cmdMoveModifierUp);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.cmdStart);
			this.Controls.Add(this.cmdAddModifier);
			this.Controls.Add(this.dgvImageModifiers);
			this.Controls.Add(this.chkQuickPreview);
			this.Controls.Add(this.pbQuickPreview);
			this.Controls.Add(this.pgbProgress);
			this.Controls.Add(this.pbPreview);
			this.Controls.Add(this.cmdAddFiles);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.dgvFilesList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "MODI";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainFormFormClosed);
			((System.ComponentModel.ISupportInitialize)(this.dgvFilesList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbQuickPreview)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvImageModifiers)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Thumbnail loop run on ImageThumbnailGenerator. It sleeps in one-second steps until
		/// isThereNewImg is set and no batch is running, takes a copy of the rows through Invoke,
		/// and for each row without a thumbnail loads the file, scales it so its longer side is 200
		/// pixels, and hands the result back through SetThumbnail on the UI thread.
		/// </summary>
		private class ThumbnailGenWorker
		{
			private MainForm mainForm;
			public ThumbnailGenWorker(MainForm _mainForm)
			{
				mainForm=_mainForm;
			}
			public void startWorker()
			{
				UpdateProcessingProgressDelegate UpdateProcessingProgress=new UpdateProcessingProgressDelegate(mainForm.UpdateProcessingProgress);
				while(true)
				{
					if(!mainForm.isThereNewImg || mainForm.isProcessing)
					{
						System.Threading.Thread.Sleep(1000);
						continue;
					}
					//loop thru items and lets generate some thumbnail
					// The rows are read, and thumbnails set, on the UI thread, so files removed or
					// cleared meanwhile are left out.
					foreach (object[] fileRow in (List<object[]>)mainForm.Invoke(new GetFileRowsDelegate(mainForm.getFileRows)))
					{
						// Waits between files while a batch runs, so thumbnail work does not run
						// during processing.
						while(mainForm.isProcessing)
						{
							System.Threading.Thread.Sleep(1000);
						}
						if(fileRow[2]==null)
						{
							mainForm.Invoke(UpdateProcessingProgress,new object[] { 0, "Generating thumbnail of file"+fileRow[0]});
							Image img=null;
							Image thumbnail=null;
							try 
							{
								img=Image.FromFile((string)fileRow[1]);
							} 
							catch (Exception) 
							{
								// An unreadable file keeps its null cell and is only tried again
								// on a later pass.
								continue;
							}
							if(img.Size.Height>img.Size.Width)
							{
								// For a 3000 wide by 4000 high image this asks resize for height
								// 200 and width 150; for 4000x3000 the other branch gives height
								// 150 and width 200.
								thumbnail=resize(img,200,(int)(200/((float)img.Height)*img.Width));
							}
							else
							{
								thumbnail=resize(img,(int)(200/((float)img.Width)*img.Height),200);
							}
							try
							{
								// The two bytes of property item 274 are ORed; values 3, 6 and 8
								// rotate the thumbnail by 180, 90 and 270 degrees. Images without
								// that item throw, which is caught and leaves the thumbnail as
								// drawn.
								switch (img.GetPropertyItem(274).Value[0] | img.GetPropertyItem(274).Value[1]) {
									case 3:
										thumbnail.RotateFlip(RotateFlipType.Rotate180FlipNone);
										break;
									case 6:
										thumbnail.RotateFlip(RotateFlipType.Rotate90FlipNone);
										break;
									case 8:
										thumbnail.RotateFlip(RotateFlipType.Rotate270FlipNone);
										break;
								}
								
							} catch (Exception) 
							{
								
							}
							img.Dispose();
							try
							{
								// A failure on the UI side, such as the form closing, is
								// swallowed.
								mainForm.Invoke(new SetThumbnailDelegate(mainForm.SetThumbnail),new object[] { fileRow[1], thumbnail });
							}
							catch(Exception)
							{
								
							}
						}
					}
					// getFileRows cleared the flag, so files added during the pass set it again
					// and the next pass, which revisits every null cell, picks them up.
					mainForm.Invoke(UpdateProcessingProgress,new object[] { 0, "Ready"});
				}
			}
			/// <summary>
			/// Draws the whole source image stretched into a new bitmap of the given size; the
			/// caller owns the result. Note that height comes before width in the parameter list.
			/// </summary>
			private Image resize(Image img, int Height, int Width) 
			{ 
				Image bmp = new Bitmap(Width, Height); 
				System.Drawing.Graphics graphic = System.Drawing.Graphics.FromImage(bmp); 
				graphic.DrawImage(img, 0, 0, Width, Height); 
				graphic.Dispose();
				
				return bmp; 
			}
			bool ThumbnailCallback() 
			{ 
				return false; 
			}
		}
	}
}
