/*
 * Holds one grid row: an account, fund account, name and remark. Only Remark raises
 * PropertyChanged, so edits to the other fields do not notify bindings.
 */
using Prironor.DataModel.Combine;
using System.ComponentModel;

namespace AccountRemarks
{
    class RemarkInfoItem:INotifyPropertyChanged
    {
		private string m_account;
		public string Account
        {
			get { return m_account; }
			set { m_account = value; }
		}

		private string m_fundAccount;
		public string FundAccount
        {
			get { return m_fundAccount; }
			set { m_fundAccount = value; }
		}

		private string m_name;
		public string Name
        {
			get { return m_name; }
			set { m_name = value; }
		}

		private string m_remark;
		public string Remark
        {
			get { return m_remark; }
			set {
				// Assigning the current value again raises no event; setting "a" twice notifies
				// once.
				if (m_remark != value)
				{
					m_remark = value;
					OnPropertyChanged("Remark");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
