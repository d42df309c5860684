/*
 * Event data that hands a license object to handlers, paired with a delegate signature for a
 * registration-success event.
 */
using System;

namespace DORVIZA
{
    public class RegistrationEventArgs : EventArgs
    {
        private Elrora.Licensing.ExtendedLicense _license;

        public RegistrationEventArgs(Elrora.Licensing.ExtendedLicense license)
        {
            _license = license;
        }

        /// <summary>
        /// Read-only; returns the same instance given to the constructor, including null if null
        /// was passed.
        /// </summary>
        public Elrora.Licensing.ExtendedLicense License
        {
            get { return _license; }
        }
    }

    public delegate void RegistrationSuccessfulEventHandler(object sender, RegistrationEventArgs e);
}
