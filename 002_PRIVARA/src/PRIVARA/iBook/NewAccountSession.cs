/*
 * Holds the profile name, email, password, version flag and last error for an account being
 * created, shared through one static instance.
 */
namespace PRIVARA.iBook
{
    public class NewAccountSession
    {
        private static NewAccountSession _instance;


        public NewAccountSession()
        {
        }

        public string ProfileName { get; set; }
        public string Email { get; set; }
        public string StrongPassword { get; set; }
        public bool IsOriginalVersion { get; set; }
        public string LastErrorMessage { get; set; }


        public static NewAccountSession Instance
        {
            get
            {
                // The instance is created on the first read, but the public constructor still
                // allows separate instances.
                if (_instance == null)
                {
                    _instance = new NewAccountSession();
                }
                return _instance;
            }
        }
    }
}
