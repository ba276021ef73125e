/*
 * Loads the help texts for one form from a quick-help data store and answers help requests by
 * looking up a control's Name. Open reads the file's form directory, finds the section for the
 * requested form and fills three lists: keys and textIndexes run in parallel, and textIndexes
 * points into texts, so several keys can share one text. GetHelp only finds entries after a
 * successful Open; with empty lists every lookup gives the fallback message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SyvoTo {
	public class QuickHelp
	{
		
		private DataStore store;
		
		private string fileName;
		
		private string errorText;
		
		private List<string> keys;
		
		private List<int> textIndexes;
		
		private List<string> texts;
		
		public QuickHelp(string fileName, string stmp1, string stmp2) {
			this.errorText = string.Empty;
			this.store = new DataStore(fileName, DataStore.StorageType.QuickHelp);
			this.store.SetVec(stmp1, stmp2, false);
			this.fileName = fileName;
			this.keys = new List<string>();
			this.texts = new List<string>();
			this.textIndexes = new List<int>();
		}
		
		public string ErrorMessage {
			get {
				return this.errorText;
			}
		}
		
		public bool Open(string form) {
			this.errorText = string.Empty;
			// While the store is open nothing is reloaded, so a call with a different form keeps
			// the lists of the earlier form; Close first to switch forms.
			if (this.store.Opened) {
				return true;
			}
			if (!this.store.Open(false, true)) {
				this.errorText = this.store.ErrorMessage;
				return false;
			}
			this.keys.Clear();
			this.texts.Clear();
			this.textIndexes.Clear();
			int num = 0;
			try {
				// Layout: the first integer is the offset of a directory holding a count, then for
				// each form a name and the offset of its section. Only the matching section is
				// read, and a form that is not listed leaves the lists empty but still returns
				// true.
				int num2 = this.store.ReadInteger();
				this.store.Position = num2;
				int num3 = this.store.ReadInteger();
				for (int i = 0; i < num3; i = i + 1) {
					string text = this.store.ReadEString();
					num2 = this.store.ReadInteger();
					if (string.Compare(text, form, true) == 0) {
						this.store.Position = num2;
						int num4 = this.store.ReadInteger();
						for (int j = 0; j < num4; j = j + 1) {
							text = this.store.ReadEString();
							// Each item is a comma-separated key list followed by its text; e.g.
							// "btnOpen,mnuOpen" adds two keys, both mapped to text index num.
							string[] array = text.Split(new char[]{','});
							this.texts.Add(this.store.ReadEString());
							string[] array2 = array;
							for (int k = 0; k < array2.Length; k = k + 1) {
								string item = array2[k];
								this.keys.Add(item);
								this.textIndexes.Add(num);
							}
							num = num + 1;
						}
						break;
					}
				}
			} catch (Exception ex) {
				// The store is closed, but the lists may keep entries already read from the
				// section.
				this.errorText = "Error reading quick help file: " + ex.Message;
				this.store.Close();
			}
			return this.errorText.Length == 0;
		}
		
		public void Close() {
			this.store.Close();
		}
		
		public string GetHelp(object sender) {
			string text = string.Empty;
			if (sender is ToolStripButton) {
				ToolStripButton toolStripButton = (ToolStripButton)sender;
				text = toolStripButton.Name;
			} else if (sender is ToolStripMenuItem) {
				ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
				text = toolStripMenuItem.Name;
			} else if (sender is SpeedButton) {
				SpeedButton speedButton = (SpeedButton)sender;
				text = speedButton.Name;
			} else if (sender is Button) {
				Button button = (Button)sender;
				text = button.Name;
			} else if (sender is ComboBox) {
				ComboBox comboBox = (ComboBox)sender;
				text = comboBox.Name;
			} else if (sender is CheckBox) {
				CheckBox checkBox = (CheckBox)sender;
				text = checkBox.Name;
			} else if (sender is RadioButton) {
				RadioButton radioButton = (RadioButton)sender;
				text = radioButton.Name;
			} else if (sender is Label) {
				Label label = (Label)sender;
				text = label.Name;
			} else if (sender is Swatch) {
				Swatch swatch = (Swatch)sender;
				text = swatch.Name;
			} else if (sender is ToolStripComboBox) {
				ToolStripComboBox toolStripComboBox = (ToolStripComboBox)sender;
				text = toolStripComboBox.Name;
			} else if (sender is ToolStripDropDownButton) {
				ToolStripDropDownButton toolStripDropDownButton = (ToolStripDropDownButton)sender;
				text = toolStripDropDownButton.Name;
			} else if (sender is ToolStripSplitButton) {
				ToolStripSplitButton toolStripSplitButton = (ToolStripSplitButton)sender;
				text = toolStripSplitButton.Name;
			}
			// Controls of other types leave the name empty and fall through to the fallback
			// message.
			int num = -1;
			if (text.Length > 0) {
				num = Common.ListIndexOf(this.keys, text);
			}
			if (num < 0) {
				return "There is no help on this item.";
			}
			return this.texts[this.textIndexes[num]];
		}
	}
}
