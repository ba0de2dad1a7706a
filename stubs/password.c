/* Stand-in for the maker's native library, which can't be had here. It exports get_password,
   which Lib.Utils.SecurityUtils loads through its DllImport, and gives a fixed password as an
   ANSI C string from static storage. */
static const char password[] = "stand-in password";

const char *get_password(void)
{
    return password;
}
