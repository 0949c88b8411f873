using System.Windows.Forms;

namespace C1.Win.Input.GrapeCity.Framework.Input
{
	/// <summary>
	/// How an IME device gets the IME messages of its host.
	/// </summary>
	public enum ImeType
	{
		/// <summary>The host processes the IME messages; the device only calls imm32.</summary>
		Unidirection,
		/// <summary>The device sees the host's messages first, through its <see cref="IMessageWindow"/>.</summary>
		Bidirection,
	}

	/// <summary>
	/// The IME hot keys that Ime.SimulateHotKey can send (the IME_*HOTKEY_* identifiers of imm32).
	/// </summary>
	public enum ImeHotKeys
	{
		ChineseImeNonImeToggle = 0x10,
		ChineseShapeToggle = 0x11,
		ChineseSymbolToggle = 0x12,
		JapaneseCloseOpen = 0x30,
		KoreanShapeToggle = 0x50,
		KoreanHanjaConvert = 0x51,
		KoreanEnglish = 0x52,
		TraditionalChineseImeNonImeToggle = 0x70,
		TraditionalChineseShapeToggle = 0x71,
		TraditionalChineseSymbolToggle = 0x72,
	}

	/// <summary>
	/// Sees a window's messages before and after the window processes them.
	/// </summary>
	public interface IMessageProcessor
	{
		/// <summary>Called before the window processes the message; true stops the message.</summary>
		bool PreProcess(ref Message m);

		/// <summary>Called after the window processed the message.</summary>
		void PostProcess(ref Message m);
	}

	/// <summary>
	/// A window that passes its messages to registered processors.
	/// </summary>
	public interface IMessageWindow
	{
		void AddMessageProcessor(IMessageProcessor processor);

		void RemoveMessageProcessor(IMessageProcessor processor);
	}
}
