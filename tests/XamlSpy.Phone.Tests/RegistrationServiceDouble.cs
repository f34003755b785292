/*
 * Test double for the client's RegistrationService, whose real form needs the WPF page host: it
 * holds the one ClientSettings that the services report through.
 */
internal sealed class RegistrationService {
    private static readonly RegistrationService instance = new RegistrationService();
    private readonly ClientSettings settings = new ClientSettings();

    public static RegistrationService GetInstance() {
        return instance;
    }

    internal ClientSettings GetRegistrar() {
        return settings;
    }
}
