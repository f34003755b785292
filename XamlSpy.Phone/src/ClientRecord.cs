/// <summary>
/// Holds one connection record of address, port, password and enabled flag, fixed at construction
/// because the setters are private, and round-trips it through pipe-separated text. ToString writes
/// address|port|password|Yes or No with the invariant culture. TryParse needs exactly four parts and an
/// invariant integer port, so "host|8080|pw|Yes" gives port 8080 and enabled true, and any last
/// part other than Yes reads as false. A pipe inside address or password, or null text, makes TryParse
/// return false with a null record.
/// </summary>
internal sealed class ClientRecord {
    private string address;
    private int port;
    private string password;
    private bool enabled;

    public ClientRecord(string address, int port, string password, bool enabled) {
        this.SetAddress(address);
        this.SetPort(port);
        this.SetPassword(password);
        this.SetEnabled(enabled);
    }

   public string GetAddress() {
       return this.address;
   }

   private void SetAddress(string value) {
       this.address = value;
   }

   public int GetPort() {
       return this.port;
   }

   private void SetPort(int value) {
       this.port = value;
   }

   public string GetPassword() {
       return this.password;
   }

   private void SetPassword(string value) {
       this.password = value;
   }

   public bool IsEnabled() {
       return this.enabled;
   }

   private void SetEnabled(bool value) {
       this.enabled = value;
   }

   public override string ToString() {
       return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}", new object[]{ this.GetAddress(), GetPort(), GetPassword(), IsEnabled() ? "Yes" : "No" });
   }

   public static bool TryParse(string text, out ClientRecord record) {
        if (text != null) {
            string[] parts = text.Split(new char[]{ '|' });
            int port;
            if (parts.Length == 4 && int.TryParse(parts[1], global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out port)) {
                record = new ClientRecord(parts[0], port, parts[2], parts[3] == "Yes");
                return true;
            }
        }
        record = null;
        return false;
    }
}
