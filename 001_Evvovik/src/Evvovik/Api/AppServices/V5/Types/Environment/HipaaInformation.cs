namespace Evvovik.Api.AppServices.V5.Types.Environment;

/// <summary>
/// Information about what to show in the HIPAA compliant region of the GUI.
/// </summary>
public class HipaaInformation
{
	/// <summary>
	/// Every flag defaults to false, so a missing or partial payload shows nothing in the
	/// restricted region; each detail must be enabled explicitly.
	/// </summary>
	private bool showCardId;

	private bool showLastName;

	private bool showFirstName;

	private bool showBirthDate;

	private bool showPatientImage;

	/// <summary>
	/// Show the card id in the HIPAA compliant region of the GUI.
	/// </summary>
	public bool ShowCardId
	{
		get
		{
			return showCardId;
		}
		set
		{
			showCardId = value;
		}
	}

	/// <summary>
	/// Show the last name in the HIPAA compliant region of the GUI.
	/// </summary>
	public bool ShowLastName
	{
		get
		{
			return showLastName;
		}
		set
		{
			showLastName = value;
		}
	}

	/// <summary>
	/// Show the first name in the HIPAA compliant region of the GUI.
	/// </summary>
	public bool ShowFirstName
	{
		get
		{
			return showFirstName;
		}
		set
		{
			showFirstName = value;
		}
	}

	/// <summary>
	/// Show the birth date in the HIPAA compliant region of the GUI.
	/// </summary>
	public bool ShowBirthDate
	{
		get
		{
			return showBirthDate;
		}
		set
		{
			showBirthDate = value;
		}
	}

	/// <summary>
	/// Show the patient image in the HIPAA compliant region of the GUI.
	/// </summary>
	public bool ShowPatientImage
	{
		get
		{
			return showPatientImage;
		}
		set
		{
			showPatientImage = value;
		}
	}

	/// <summary>
	/// Parameterless constructor required for serialized instance creation. Default values will do here.
	/// </summary>
	public HipaaInformation()
	{
	}
}
