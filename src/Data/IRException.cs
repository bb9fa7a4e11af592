/*
 * Exception type for the IR device code whose message can come from an IR_ERROR code.
 * GetDescription turns the code into a localized string through TextManager, and the IR_ERROR
 * constructor passes that string to the base Exception as its message.
 */
using System;
using System.Text;

namespace IRConfigurator.Data
{
	[Serializable]
	public class IRException : System.Exception
	{
		/// <summary>
		/// Each listed code maps to one TextManager key. An IR_ERROR value with no case leaves s
		/// null, so null is returned.
		/// </summary>
		public static string GetDescription(IR_ERROR value)
		{
			string s = null;

			switch (value) {
				case IR_ERROR.IR_BADDATA:
					s = TextManager.GetString("ID_ERROR_BADDATA");
					break;
				case IR_ERROR.IR_CODESIZEEXCEEDED:
					s = TextManager.GetString("ID_ERROR_MAXCODE");
					break;
				case IR_ERROR.IR_COMMS:
					s = TextManager.GetString("ID_ERROR_RW");
					break;
				case IR_ERROR.IR_DEVICEBUSY:
					s = TextManager.GetString("ID_ERROR_DEVICEBUSY");
					break;
				case IR_ERROR.IR_DEVICECLOSED:
					s = TextManager.GetString("ID_ERROR_DEVICEOPEN");
					break;
				case IR_ERROR.IR_INDEXSIZEEXCEEDED:
					s = TextManager.GetString("ID_ERROR_MAXINDEX");
					break;
				case IR_ERROR.IR_NOIR:
					s = TextManager.GetString("ID_ERROR_NOIR");
					break;
				case IR_ERROR.IR_NONE:
					s = TextManager.GetString("ID_OK");
					break;
				case IR_ERROR.IR_NOOMNI:
					s = TextManager.GetString("ID_ERROR_NOOMNI");
					break;
				case IR_ERROR.IR_STRUCTURESIZEEXCEEDED:
					s = TextManager.GetString("ID_ERROR_MAXENTRIES");
					break;
				case IR_ERROR.IR_TEXTSIZEEXCEEDED:
					s = TextManager.GetString("ID_ERROR_MAXTEXTSIZE");
					break;
				case IR_ERROR.IR_USERABORT:
					s = TextManager.GetString("ID_USERABORT");
					break;
				case IR_ERROR.IR_VERSION:
					s = TextManager.GetString("ID_ERROR_VERSION");
					break;
			}
			return s;
		}

		public IRException() : base() { }

		public IRException(string message)
			: base(message)
		{ }

		/// <summary>
		/// GetDescription runs before the base constructor, so the message is fixed when the
		/// exception is created.
		/// </summary>
		public IRException(IR_ERROR errorCode)
			: base(IRException.GetDescription(errorCode))
		{ }

		/// <summary>
		/// Serialization constructor that goes with the Serializable attribute; it restores the
		/// base Exception state from info.
		/// </summary>
		public IRException(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }
	}
}
