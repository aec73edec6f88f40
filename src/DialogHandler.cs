/*
 * Shows a sequence of messages in a text box, typing each one out a character per 16 ms tick.
 * StartDialog blocks the player's use action and calls NextMessage, which either finishes the
 * message being typed or moves to the next and ends the dialogue after the last.
 */
using System.Windows;
using Timer = Timers.Timer;
using WPFObjects;

namespace LAEngine
{
	public class DialogHandler : IDialogHandler
	{
		internal string[] messages;
		internal int messageNum, messageCount;
		internal Timer messageTimer;
		
		internal PictureWPF dialogRect;
		internal bool isDialogue;

		internal void EndDialogue()
		{
			LAGD.Player.SetUsing = false;
			dialogRect.Visible = false;
			messageTimer.Stop();
			
			isDialogue = false;
		}

		public DialogHandler()
		{
			if (dialogRect == null)
				WPFObjects.WPFObjects.Redraw(() =>
				{
					dialogRect = new PictureWPF(0, 640, @"img\ui\rect_game_big.png");
					dialogRect = LAEngine.ApplyFontSettings(dialogRect) as PictureWPF;
					dialogRect.FontSize = 24;
					dialogRect.Visible = false;
				});

			messageTimer = new Timer(16, () =>
			{
				// messageCount is 1-based, so the character at messageCount - 1 is appended; the
				// timer stops after the last one.
				dialogRect.Text += messages[messageNum][messageCount - 1];
				if (messageCount == messages[messageNum].Length)
					messageTimer.Stop();

				messageCount++;
			});
		}

		public void StartDialog(string[] messages)
		{
			dialogRect.ToFront();
			// Starting at -1 lets the NextMessage call below advance to the first message.
			messageNum = -1;
			messageCount = 1;
			this.messages = messages;
			dialogRect.Visible = true;
			LAGD.Player.SetUsing = true;
			isDialogue = true;
			NextMessage();
		}

		public bool NextMessage()
		{
			if (!isDialogue)
				return false;
			else
			{
				// A press while typing shows the whole message at once instead of advancing.
				if (messageTimer.Enabled)
				{
					messageTimer.Stop();
					dialogRect.Text = messages[messageNum];
					return true;
				}

				messageNum++;

				if (messageNum == messages.Length)
				{
					EndDialogue();
					return true;
				}

				messageCount = 1;
				dialogRect.Text = "";
				messageTimer.Start();
				
				return true;
			}
		}
	}
}
