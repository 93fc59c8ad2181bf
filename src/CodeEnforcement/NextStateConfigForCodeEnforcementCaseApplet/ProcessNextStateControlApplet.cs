/*
 * Lets a batch task's settings (case type, case group, priority and records per commit) be edited,
 * and exchanges them with the caller as XML. The caller's XML comes in through an InitViewEx
 * overload and the TaskConfig setter, which parse it into a CaseNextStateBatchConfig and keep it
 * in applet state under "ConfigData". InitialLoad copies that state object into the edit controls.
 * OnValidate reads the controls back, checks each code against its business component, and writes
 * the state only when every check passes. The TaskConfig getter then serializes whatever is in
 * state back to XML for the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// XmlSerializer writes these public fields, so their names form the XML that TaskConfig
	/// exchanges; an empty or single-space code skips its validator.
	/// </summary>
	[Serializable]
	public class CaseNextStateBatchConfig
	{
		public string CaseType = string.Empty;
		public string CaseGroup = string.Empty;
		public string Priority = string.Empty;
		/// <summary>
		/// Read from the ebNumOfRec control through an int cast and never passed to a validator.
		/// </summary>
		public int nNumOfRecsToCommit;
	}


	/// <summary>
	/// Summary description for ProcessNextStateControlApplet.
	/// </summary>
	public class ProcessNextStateControlApplet: ContainedVisualApplet,ITaskApplet
	{
		/// <summary>
		/// Session key unique to this applet instance, removed again in CleanUpStateSettings.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId+ "_SOURCE";}
		}

		private string m_NextStateConfigPageName = "ProcessNextStateControl.ascx";
		/// <summary>
		/// Set by both InitViewEx overloads: the container's UniqueID in one, the supplied id in
		/// the other.
		/// </summary>
		private string m_strCallersUCCID 		 = null; 
		private CaseNextStateBatchConfig m_NextStateConfig = new CaseNextStateBatchConfig();

		/// <summary>
		/// Result codes for the Stop results built by ValidatePriority, ValidateCaseGroup and
		/// ValidateCaseType.
		/// </summary>
		public int m_nInvalidPriority = 100;
		public int m_nInvalidCaseGroup = 200;
		public int m_nInvalidCaseType = 300;


		
		protected override string PageUrl
		{
			get { return PagePath + "/" + m_NextStateConfigPageName; }
		}

			/// <summary>
		/// To Get and Set Task Configutration of Task Object
		/// </summary>
		
		public string TaskConfig
		{ 
			// Serializes the copy held in state, not the field; if state holds nothing the result
			// is an empty string.
			get 
			{
				XmlSerializer xs = new XmlSerializer (typeof(CaseNextStateBatchConfig));
				StringBuilder strResult = new StringBuilder();
				StringWriter strWriter = new StringWriter(strResult);
				m_NextStateConfig = (CaseNextStateBatchConfig)GetStateValue("ConfigData");
				if(m_NextStateConfig != null)
				{
					xs.Serialize(strWriter,m_NextStateConfig);
				}
				return strResult.ToString();
			}

			// An empty string keeps the current object (the default instance or a previously
			// parsed one) and still saves it, so state always ends up with a config.
			set
			{
				XmlSerializer xs = new XmlSerializer (typeof(CaseNextStateBatchConfig));
				StringReader strReader = null;
				if(value.Length > 0)
				{
					strReader= new StringReader(value);
					m_NextStateConfig = (CaseNextStateBatchConfig)xs.Deserialize(strReader);
				}
				SaveStateValue("ConfigData",(object)m_NextStateConfig);
			}
		}
		
		/// <summary>
		/// Get the Task Configuration page.
		/// </summary>
		//this toekn is the magic setup for the control interface, this allows Tasks to have their own configuration interface and for them to save this info.
		public string TaskConfigPageName
		{
			get {return m_NextStateConfigPageName;}
		}
		
		/// <summary>
		/// Drops the stored config and this instance's session entry.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("ConfigData");
			VContext.Session.Remove(SessionPopupSource);
		}


	
		/// <summary>
		/// Default the values when this is a new conversion
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;

			// The base defaults run first; seeding state afterwards means later
			// GetStateValue("ConfigData") calls find an object.
			res = base.SetDefaultValues ();
			
			//Initialize the viewstate
			if(m_NextStateConfig != null)
			this.SaveStateValue("ConfigData",(object)m_NextStateConfig);

			return res;
		}

		/// <summary>
		/// Load the controls with data
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			// Fills the controls from state; SetFieldValues re-reads state itself.
			Result res = Result.Success;
			
			if(m_NextStateConfig != null)
			{
				res = SetFieldValues();
			}
			return (res);
		}

/// <summary>
/// To Load the Config Page
/// </summary>
/// <param name="key"></param>
/// <param name="ucc"></param>
/// <returns></returns>
		public override Welririx.Core.Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result res = Result.Success;
			

			// Base initialisation runs before the key is applied, so a valid key overrides
			// anything it loaded.
			res = base.InitViewEx(key, ucc);

			m_strCallersUCCID = ((System.Web.UI.Control)ucc).UniqueID;

			// Only a non-empty string key is treated as serialized config; other keys leave the
			// config unchanged.
			if ((res.IsSuccess) && (key!= null) && (key is string) && ((string)key).Length > 0)
			{
				// Set the provided task objects parameters
				TaskConfig = (string)key;
			}
			return res;
		}
	/// <summary>
	/// To Load the Config Page
	/// </summary>
	/// <param name="key"></param>
	/// <param name="id"></param>
	/// <param name="sConfig"></param>
	/// <returns></returns>
        public Welririx.Core.Result InitViewEx(object key, string id, string sConfig)
		{
			// Unlike the two-argument overload, the config is applied before base.InitViewEx runs;
			// a null sConfig skips it, and an empty one keeps the existing object.
			Result res = Result.Success;
			if(sConfig != null)
			{
				m_strCallersUCCID = id;
				if ((res.IsSuccess) && (sConfig!= null))
				{
					// Set the provided task objects parameters
					TaskConfig = sConfig;
				}
			}
			if(res.IsSuccess)
			{
				res = base.InitViewEx (key, id);
			}
			return res;
		}
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            // taskKey is ignored; the call behaves exactly like the three-argument overload.
            return InitViewEx(p_Key, p_Id, p_sConfig);
        }

		 public override Result OnValidate()
		 {
			 Result			res = Result.Success;

			// When the page controls fail their own validation, nothing is read or saved and the
			// result stays Success.
			if(ValidatePageControls())
			{
				//Get the new values from controlsand Save it		
				 res =  GetFieldValues();	
			}
			
			return res;
		}

		private Result ValidateCaseType(CaseNextStateBatchConfig dataValues)
		{
			Result res = Result.Success;
			// Loads by ID and turns a successful load that finds no data into a Stop result with
			// code 300; any other load result is returned as is, and a null component gives
			// Success.
			if (dataValues.CaseType != null && dataValues.CaseType.Length > 0 && dataValues.CaseType.CompareTo(" ") != 0)
			{
				ICaseType component = (ICaseType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseType", CurrentUser);
				if (component != null)
				{
					component.CaseType = dataValues.CaseType;
					res = component.LoadByID();
					if (res.IsSuccess && res.IsNoDataFound)
					{
						string resourcestring = "";
						LoadLocalString(ref resourcestring,"InvalidCaseType");
						res = new Result(m_nInvalidCaseType,ResultSeverity.Stop,resourcestring);
					}
				}
			}
			return res;
		}
		
		private Result ValidateCaseGroup(CaseNextStateBatchConfig dataValues)
		{
			Result res = Result.Success;
			// Same pattern as the case type check, but loads by Code and reports code 200.
			if (dataValues.CaseGroup != null && dataValues.CaseGroup.Length > 0 && dataValues.CaseGroup.CompareTo(" ") != 0)
			{
				ICaseGroup component = (ICaseGroup)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseGroup", CurrentUser);
				if (component != null)
				{
					component.Code = dataValues.CaseGroup;
					res = component.Load();

					if (res.IsSuccess && res.IsNoDataFound)
					{
						string resourcestring = "";
						LoadLocalString(ref resourcestring,"InvalidCaseGroup");
						res = new Result(m_nInvalidCaseGroup,ResultSeverity.Stop,resourcestring);
					}
				}
			}
			return res;
		}

		private Result ValidatePriority(CaseNextStateBatchConfig dataValues)
		{
			Result res = Result.Success;
			// Same pattern again for priority, reporting code 100.
			if (dataValues.Priority != null && dataValues.Priority.Length > 0 && dataValues.Priority.CompareTo(" ") != 0)
			{
				IPriority component = (IPriority)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Priority", CurrentUser);
				if (component != null)
				{
					component.Code = dataValues.Priority;	
					res = component.Load();

					if (res.IsSuccess && res.IsNoDataFound)
					{
						string resourcestring = "";
						LoadLocalString(ref resourcestring,"InvalidPriority");
						res = new Result(m_nInvalidPriority,ResultSeverity.Stop,resourcestring);
					}
				}
			}
			return res;
		}

		private Result ValidateValues(CaseNextStateBatchConfig dataValues)
		{
			Result res = Result.Success;

			// Stops at the first failure, so at most one Stop message is reported; later checks
			// are combined with +=.
			res = ValidateCaseType (dataValues);
			
			if (res.IsSuccess)
				res += ValidateCaseGroup (dataValues);

			if (res.IsSuccess)
				res += ValidatePriority (dataValues);

			return res;
		}

		
		private Result GetFieldValues()
		{
			Result res = Result.Success;

			// Field values are written into the object taken from state and then validated.
			m_NextStateConfig = (CaseNextStateBatchConfig)GetStateValue("ConfigData");
			if (m_NextStateConfig != null)
			{
				m_NextStateConfig.CaseType = GetControlValue(GetDecoratedName("ebCaseType")).ToString();
				m_NextStateConfig.CaseGroup = GetControlValue(GetDecoratedName("ebCaseGroup")).ToString();
				m_NextStateConfig.Priority = GetControlValue(GetDecoratedName("ebPriority")).ToString();
				m_NextStateConfig.nNumOfRecsToCommit = (int)GetControlValue(GetDecoratedName("ebNumOfRec"));
				
				res = ValidateValues (m_NextStateConfig);
				// Only a fully valid config is saved back to state.
				if (res.IsSuccess)
					SaveStateValue("ConfigData",(object)m_NextStateConfig);	
			}				
			return res;
		}

		private Result SetFieldValues()
		{
			Result res = Result.Success;

			m_NextStateConfig = (CaseNextStateBatchConfig)GetStateValue("ConfigData");
			if(m_NextStateConfig != null)
			{
				SetControlValue("ebCaseType", m_NextStateConfig.CaseType);
				SetControlValue("ebCaseGroup", m_NextStateConfig.CaseGroup);
				SetControlValue("ebPriority", m_NextStateConfig.Priority);
				// The count is shown as text; GetFieldValues reads it back as an int.
				SetControlValue("ebNumOfRec", m_NextStateConfig.nNumOfRecsToCommit.ToString());
			}
			return res;
		}
	}
}
