namespace SolteDex.Classi {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Classe che rappresenta le coordinate univoche per identificare un immobile catastale
    /// </summary>
    public class CCoordinateCatasto {

        /// <summary>
        /// Sezione catastale
        /// </summary>
        public string sezione { get; set; }

        /// <summary>
        /// Foglio catastale
        /// </summary>
        public string foglio { get; set; }

        /// <summary>
        /// Numero particella
        /// </summary>
        public string particella { get; set; }

        /// <summary>
        /// Est particella
        /// </summary>
        public string est_particella { get; set; }

        /// <summary>
        /// Subalterno
        /// </summary>
        public string sub { get; set; }

        /// <summary>
        /// Restituisce una chiave univoca composta da sezione, foglio, particella ed est particella
        /// </summary>
        public string ChiaveUnivoca => $"{sezione?.Trim().ToUpperInvariant()}|{foglio?.Trim().ToUpperInvariant()}|{particella?.Trim().ToUpperInvariant()}|{est_particella?.Trim().ToUpperInvariant()}";

        /// <summary>
        /// Interno dell'oggetto rispetto alla lista presente o meno all'interno della stessa.
        /// </summary>
        public int interno { get; set; } = 0;

        /// <summary>
        /// Restituisce una descrizione user-friendly per UI
        /// </summary>
        public string Descrizione => ToString();

        /// <summary>
        /// Verifica se tutti i campi sono vuoti
        /// </summary>
        public bool Vuote {
            get {
                // Whitespace-only fields count as filled here, while ToString skips them, so a
                // non-empty instance can still print as an empty string.
                return string.IsNullOrEmpty(sezione) && string.IsNullOrEmpty(foglio) && string.IsNullOrEmpty(particella) && string.IsNullOrEmpty(est_particella) && string.IsNullOrEmpty(sub);
            }
        }

        /// <summary>
        /// Override del metodo ToString per rappresentazione testuale
        /// </summary>
        /// <returns>Stringa formattata delle coordinate catastali</returns>
        public override string ToString() {
            // Fields appear in fixed order and blank ones are dropped, e.g. sezione "A", foglio
            // "12", sub "3" gives "Sez: A - Foglio: 12 - Sub: 3".
            List<string> campi = new System.Collections.Generic.List<string>();
            if(!string.IsNullOrWhiteSpace(this.sezione)) campi.Add($"Sez: {this.sezione}");
            if(!string.IsNullOrWhiteSpace(this.foglio)) campi.Add($"Foglio: {this.foglio}");
            if(!string.IsNullOrWhiteSpace(this.particella)) campi.Add($"Particella: {this.particella}");
            if(!string.IsNullOrWhiteSpace(this.est_particella)) campi.Add($"Est: {this.est_particella}");
            if(!string.IsNullOrWhiteSpace(this.sub)) campi.Add($"Sub: {this.sub}");
            // With no filled fields the result is an empty string.
            return string.Join(" - ", campi);
        }

        /// <summary>
        /// Override di Equals per comparazione case-insensitive
        /// </summary>
        public override bool Equals(object obj) {
            // Compares all five fields, including sub, ignoring case but not trimming, so " 12"
            // and "12" differ here though ChiaveUnivoca treats them alike.
            return obj is CCoordinateCatasto altro &&
                   string.Equals(sezione, altro.sezione, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(foglio, altro.foglio, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(particella, altro.particella, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(est_particella, altro.est_particella, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(sub, altro.sub, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Override GetHashCode per supporto a collezioni
        /// </summary>
        public override int GetHashCode() {
            // Null fields add 0, and unchecked lets the multiply-and-add wrap on overflow instead
            // of throwing.
            unchecked {
                int hash = 17;
                // Each field is lowercased so values differing only in case hash alike, as they
                // compare equal in Equals.
                hash = hash * 23 + (this.sezione?.ToLowerInvariant().GetHashCode() ?? 0);
                hash = hash * 23 + (this.foglio?.ToLowerInvariant().GetHashCode() ?? 0);
                hash = hash * 23 + (this.particella?.ToLowerInvariant().GetHashCode() ?? 0);
                hash = hash * 23 + (this.est_particella?.ToLowerInvariant().GetHashCode() ?? 0);
                hash = hash * 23 + (this.sub?.ToLowerInvariant().GetHashCode() ?? 0);
                return hash;
            }
        }
    }
}
