/// <summary>
/// Internal license tiers numbered from one, so the default value zero matches no named tier.
/// </summary>
internal enum LicenseType {
  Evaluation = 1,
  Personal = 2,
  Professional = 3,
}
