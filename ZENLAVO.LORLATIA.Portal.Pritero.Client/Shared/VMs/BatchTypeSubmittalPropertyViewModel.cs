/*
 * Holds a submittal property's name and id together with two access flags whose setters keep them
 * from both being true.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class BatchTypeSubmittalPropertyViewModel
    {
        private bool _isModifiable;
        private bool _isReadOnly;

        public string Name { get; set; }

        public string SubmittalPropertyId { get; set; }

        public bool IsModifiable
        {
            get
            {
                return _isModifiable;
            }
            set
            {
                // Turning this on clears IsReadOnly first. That setter receives false, which skips
                // its own branch, so the two setters never recurse. Both flags may still be false
                // at once.
                if (value)
                    IsReadOnly = false;

                _isModifiable = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (value)
                    IsModifiable = false;

                _isReadOnly = value;
            }
        }
    }
}
