// Stand-in for the RFMS library (Rfms.Utility): copies a model to its JSON model and back (payroll's JSON models).
namespace Rfms.Utility
{
    internal static class ModelCopy
    {
        /// <summary>
        /// Copies the source's values onto the target; a missing source leaves the target as it is.
        /// </summary>
        public static void Fill(object source, object target)
        {
            if (source != null)
            {
                Utilities.Populate(source, target);
            }
        }

        /// <summary>
        /// A new T with the source's values.
        /// </summary>
        public static T Copy<T>(object source) where T : new()
        {
            T model = new T();
            Fill(source, model);
            return model;
        }
    }
}
