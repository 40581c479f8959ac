// Plain stand-in written for this project: the two initializers of an obfuscator's runtime that
// Startup.Bootstrap2's static constructor calls. That runtime is not part of this code and is not
// rebuilt here; these initializers do nothing, so the static constructor runs through.
namespace dVEuSG09cgHFZQjB1C
{
   public static class RuntimeSetup
   {
      public static void Initialize()
      {
      }
   }
}

namespace Bootstrap
{
   public static class Bootstrapper
   {
      public static void Initialize()
      {
      }
   }
}
