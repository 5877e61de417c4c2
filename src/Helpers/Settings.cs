using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;


namespace MobileEltaRaSale.Helpers
{
	/// <summary>
	/// This is the Settings static class that can be used in your Core solution or in any
	/// of your client applications. All settings are laid out the same exact way with getters
	/// and setters. 
	/// </summary>
	public static class Settings
	{
        /// <summary>
        /// Each key names the stored value, so renaming one makes previously saved data unreadable
        /// rather than migrating it.
        /// </summary>
        private const string OrderDescName = "order_desc";
        private const string PhoneNumberName = "phone_number";
        private const string OrderAddressName = "order_address";
        /// <summary>
        /// The key text differs from the constant name; ArapName reads and writes under this key.
        /// </summary>
        private const string CustomerName = "arap_name";

		private static ISettings AppSettings => CrossSettings.Current;

		#region Setting Constants

        /// <summary>
        /// Unset settings read back as an empty string, never null, so callers can test with
        /// string.IsNullOrEmpty.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

		#endregion

        public static string OrderDesc
		{
			get => AppSettings.GetValueOrDefault(OrderDescName, SettingsDefault);
			set => AppSettings.AddOrUpdateValue(OrderDescName, value);
		}

        public static string PhoneNumber
        {
            get => AppSettings.GetValueOrDefault(PhoneNumberName, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(PhoneNumberName, value);
        }

        public static string OrderAddress
        {
            get => AppSettings.GetValueOrDefault(OrderAddressName, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(OrderAddressName, value);
        }

        public static string ArapName
        {
            get => AppSettings.GetValueOrDefault(CustomerName, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(CustomerName, value);
        }
	}
}
