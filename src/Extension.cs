using System;
using System.Text;
using System.Configuration;
using System.Security.Cryptography;
using System.Web.Security;
using System.Web;

namespace VelraTra
{
    /// <summary>
    /// Class giúp mã hóa các chuổi
    /// </summary>
    public class Extension
    {
        /// <summary>
        /// Phương thức giúp mã hóa chuỗi thông tin
        /// </summary>
        /// <param name="toEncrypt">Chuỗi mã hóa</param>
        /// <param name="useHashing"></param>
        /// <returns></returns>
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            // Encrypt and Decrypt must be called with the same useHashing flag and the same
            // EncryptionKey setting. A null toEncrypt or a missing key setting throws
            // ArgumentNullException from GetBytes.
            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            // the key is the application's setting EncryptionKey
            string key = ConfigurationManager.AppSettings["EncryptionKey"];

            // MD5 always gives 16 bytes, which TripleDES takes as a two-key key whatever the
            // setting's length. Without hashing, the setting's UTF-8 bytes must be exactly 16 or
            // 24, or setting Key below throws.
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();

            // Setting Key also throws CryptographicException for a key TripleDES counts as weak.
            tdes.Key = keyArray;
            // ECB uses no IV, so the same text under the same key always gives the same cipher
            // text, and Decrypt needs nothing but the key.
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            // PKCS7 pads up to the next multiple of 8 bytes, adding a whole block when already
            // aligned: "xin chào" is 9 UTF-8 bytes, giving 16 cipher bytes and 24 Base64
            // characters.
            byte[] resultArray = cTransform.TransformFinalBlock(
                                 toEncryptArray, 0, toEncryptArray.Length);
            // Clear releases the key material held by the provider.
            tdes.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Phương thức giúp giải mã dữ liệu
        /// </summary>
        /// <param name="cipherString"></param>
        /// <param name="useHashing"></param>
        /// <returns></returns>
        public static string Decrypt(string cipherString, bool useHashing)
        {
            // Text that is not Base64 throws FormatException before any key is read.
            byte[] keyArray;
            //get the byte code of the string

            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            // the key is the application's setting EncryptionKey
            string key = ConfigurationManager.AppSettings["EncryptionKey"];

            if (useHashing)
            {
                //if hashing was used get the hash code with regards to your key
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
            {
                //if hashing was not implemented get the byte code of the key
                keyArray = UTF8Encoding.UTF8.GetBytes(key);
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            // A wrong key or a different useHashing flag usually fails the padding check here with
            // CryptographicException.
            byte[] resultArray = cTransform.TransformFinalBlock(
                                 toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();

            // Decoding as UTF-8 mirrors Encrypt, so non-ASCII text such as "chào" comes back
            // unchanged.
            string result = UTF8Encoding.UTF8.GetString(resultArray);
            return result;
        }

        /// <summary>
        /// Phương thức giúp thiết lập cookie từ username, userdata, kiểm tra có thiết lập hay không
        /// </summary>
        /// <param name="username">chuỗi username để băm cookie</param>
        /// <param name="UserData">chuỗi userdata để băm cookie</param>
        /// <param name="setcookie">quyết định có sử dụng cookie</param>
        public static void SetAuthCookie(string username, string UserData, bool setcookie)
        {
            // The inner ticket carries the user name and user data; its encrypted form becomes the
            // user name of the forms cookie set below, which is why GetTicket decrypts
            // Identity.Name. The inner ticket's one-year expiry and false persistent flag do not
            // govern the cookie; the setcookie flag and the forms settings do.
            string userdata = string.Empty;
            // Nếu có giá trị thì ...
            if (!string.IsNullOrEmpty(UserData))
                // cho bằng giá trị truyền vào
                userdata = UserData;

            // Tạo mới một đối tượng kiểu httpcontext
            HttpContext objHttpContext = HttpContext.Current;

            // Tạo mới đối tượng lưu trữ cookie
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1,
                username,
                DateTime.Now,
                DateTime.Now.AddYears(1),
                false,
                userdata,
                FormsAuthentication.FormsCookiePath);
            // Băm dữ liệu cookie
            string encryptedTicket = FormsAuthentication.Encrypt(ticket);
            // Nếu chọn cookie
            if (setcookie)
            {
                // Gửi thông tin duy trì thông tin đăng nhập
                objHttpContext.Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket));
                // Triển khai cookie
                FormsAuthentication.SetAuthCookie(encryptedTicket, true);
            }
            // nếu không
            else
            {
                // Triển khai cookie
                FormsAuthentication.SetAuthCookie(encryptedTicket, false);
            }
        }

        /// <summary>
        /// Phương thức giúp thiết lập cookie từ username, userdata, kiểm tra có thiết lập hay không
        /// </summary>
        /// <param name="username">chuỗi username để băm cookie</param>
        /// <param name="role_id">mã quyền để băm cookie</param>
        /// <param name="setcookie">quyết định có sử dụng cookie</param>
        public static void SetAuthCookie(string username, int? role_id, bool setcookie)
        {
            // Same as the string overload, with the role as user data: role 3 gives "3", a null
            // role gives an empty string.
            string userdata = string.Empty;
            // Nếu có giá trị thì ...
            if (role_id.HasValue)
                // cho bằng giá trị truyền vào
                userdata = role_id.Value.ToString();

            // Tạo mới một đối tượng kiểu httpcontext
            HttpContext objHttpContext = HttpContext.Current;

            // Tạo mới đối tượng lưu trữ cookie
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1,
                username,
                DateTime.Now,
                DateTime.Now.AddYears(1),
                false,
                userdata,
                FormsAuthentication.FormsCookiePath);
            // Băm dữ liệu cookie
            string encryptedTicket = FormsAuthentication.Encrypt(ticket);
            // Nếu chọn cookie
            if (setcookie)
            {
                // Gửi thông tin duy trì thông tin đăng nhập
                objHttpContext.Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket));
                // Triển khai cookie
                FormsAuthentication.SetAuthCookie(encryptedTicket, true);
            }
            // nếu không
            else
            {
                // Triển khai cookie
                FormsAuthentication.SetAuthCookie(encryptedTicket, false);
            }
        }

        /// <summary>
        /// Trả về giá trị lưu trữ cookie
        /// </summary>
        /// <returns></returns>
        public static FormsAuthenticationTicket GetTicket()
        {
            // Returns null unless a forms user is signed in. Identity.Name must be an encrypted
            // ticket as written by SetAuthCookie here. A current HttpContext is required.
            FormsAuthenticationTicket ticket = null;
            // Nếu người dùng không rỗng
            if (HttpContext.Current.User != null)
            {
                // Nếu có xác nhận
                if (HttpContext.Current.User.Identity.IsAuthenticated)
                {
                    // Nếu người dùng đang sử dụng cookie
                    if (HttpContext.Current.User.Identity is FormsIdentity)
                    {
                        // Bỏ đi mã hóa
                        ticket = FormsAuthentication.Decrypt(HttpContext.Current.User.Identity.Name);
                    }
                }
            }
            // Trả về giá trị cookie
            return ticket;
        }

        /// <summary>
        /// Phương thức thoát khỏi quyền duy trì đăng nhập
        /// </summary>
        public static void Logout()
        {
            // SignOut adds the forms cookie to the response with an expiry in the past.
            FormsAuthentication.SignOut();
        }  
    }
}
