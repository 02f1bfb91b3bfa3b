namespace DatabaseLibrary.Properties {
    using System;


    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal strings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DatabaseLibrary.Properties.strings", typeof(strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Abbrechen {
            get {
                return ResourceManager.GetString("Abbrechen", resourceCulture);
            }
        }

        public static string AbbrechenbeendetdasProgramm {
            get {
                return ResourceManager.GetString("AbbrechenbeendetdasProgramm", resourceCulture);
            }
        }

        public static string AlternativesLoginfenster {
            get {
                return ResourceManager.GetString("AlternativesLoginfenster", resourceCulture);
            }
        }

        public static string Anmeldung {
            get {
                return ResourceManager.GetString("Anmeldung", resourceCulture);
            }
        }

        public static string Beenden {
            get {
                return ResourceManager.GetString("Beenden", resourceCulture);
            }
        }

        public static string BeimVerbindenmitderDatenbankisteinFehleraufgetreten {
            get {
                return ResourceManager.GetString("BeimVerbindenmitderDatenbankisteinFehleraufgetreten", resourceCulture);
            }
        }

        public static string Benutzer {
            get {
                return ResourceManager.GetString("Benutzer", resourceCulture);
            }
        }

        public static string Bezeichnung {
            get {
                return ResourceManager.GetString("Bezeichnung", resourceCulture);
            }
        }

        public static string BitteüberprüfenSiedieVerbindungsdaten {
            get {
                return ResourceManager.GetString("BitteüberprüfenSiedieVerbindungsdaten", resourceCulture);
            }
        }

        public static string BitteüberprüfenSieihrenBenutzernamenundihrKennwort {
            get {
                return ResourceManager.GetString("BitteüberprüfenSieihrenBenutzernamenundihrKennwort", resourceCulture);
            }
        }

        public static string BittewendenSiesichanihrenSystemadministrator {
            get {
                return ResourceManager.GetString("BittewendenSiesichanihrenSystemadministrator", resourceCulture);
            }
        }

        public static string BittewendenSiesichggfanihrenSystemadministrator {
            get {
                return ResourceManager.GetString("BittewendenSiesichggfanihrenSystemadministrator", resourceCulture);
            }
        }

        public static string Datenbank {
            get {
                return ResourceManager.GetString("Datenbank", resourceCulture);
            }
        }

        public static string Datum {
            get {
                return ResourceManager.GetString("Datum", resourceCulture);
            }
        }

        public static string DerangegebeneUserhatkeinenZugriffaufdieDatenbankodereswurdeeinfalschesPassworteingegeben {
            get {
                return ResourceManager.GetString("DerangegebeneUserhatkeinenZugriffaufdieDatenbankodereswurdeeinfalschesPassworteingege" +
                        "ben", resourceCulture);
            }
        }

        public static string DieAnmeldungistfehlgeschlagen {
            get {
                return ResourceManager.GetString("DieAnmeldungistfehlgeschlagen", resourceCulture);
            }
        }

        public static string DieDateiwurdenichtgefunden {
            get {
                return ResourceManager.GetString("DieDateiwurdenichtgefunden", resourceCulture);
            }
        }

        public static string EsistbereitseinUserunterdiesemNameneingeloggt {
            get {
                return ResourceManager.GetString("EsistbereitseinUserunterdiesemNameneingeloggt", resourceCulture);
            }
        }

        public static string EsisteineneueFENVITOVersionverfügbar {
            get {
                return ResourceManager.GetString("EsisteineneueFENVITOVersionverfügbar", resourceCulture);
            }
        }

        public static string EsisteinFehlerwährendderAktualisierungaufgetreten {
            get {
                return ResourceManager.GetString("EsisteinFehlerwährendderAktualisierungaufgetreten", resourceCulture);
            }
        }

        public static string EsistwährendderAktualisierungeinFehlerStufeaufgetreten {
            get {
                return ResourceManager.GetString("EsistwährendderAktualisierungeinFehlerStufeaufgetreten", resourceCulture);
            }
        }

        public static string FalscheFENVITOAvenueVersion {
            get {
                return ResourceManager.GetString("FalscheFENVITOAvenueVersion", resourceCulture);
            }
        }

        public static string Fehler {
            get {
                return ResourceManager.GetString("Fehler", resourceCulture);
            }
        }

        public static string FehlerbeiderAnmeldung {
            get {
                return ResourceManager.GetString("FehlerbeiderAnmeldung", resourceCulture);
            }
        }

        public static string FehlerbeimSchreibenderDateizephirreg {
            get {
                return ResourceManager.GetString("FehlerbeimSchreibenderDateizephirreg", resourceCulture);
            }
        }

        public static string FehlerbeimVerbinden {
            get {
                return ResourceManager.GetString("FehlerbeimVerbinden", resourceCulture);
            }
        }

        public static string FehlerinderDateizephirreg {
            get {
                return ResourceManager.GetString("FehlerinderDateizephirreg", resourceCulture);
            }
        }

        public static string Ignorieren {
            get {
                return ResourceManager.GetString("Ignorieren", resourceCulture);
            }
        }

        public static string Ja {
            get {
                return ResourceManager.GetString("Ja", resourceCulture);
            }
        }

        public static string Kennwort {
            get {
                return ResourceManager.GetString("Kennwort", resourceCulture);
            }
        }

        public static string Mandant {
            get {
                return ResourceManager.GetString("Mandant", resourceCulture);
            }
        }

        public static string MitNeinzumAnmeldefensterwechseln {
            get {
                return ResourceManager.GetString("MitNeinzumAnmeldefensterwechseln", resourceCulture);
            }
        }

        public static string MöchtensieihreFENVITOAvenueVersionaktualisieren {
            get {
                return ResourceManager.GetString("MöchtensieihreFENVITOAvenueVersionaktualisieren", resourceCulture);
            }
        }

        public static string Nein {
            get {
                return ResourceManager.GetString("Nein", resourceCulture);
            }
        }

        public static string NeuerVerbindungsversuch {
            get {
                return ResourceManager.GetString("NeuerVerbindungsversuch", resourceCulture);
            }
        }

        public static string NeueVersionverfügbar {
            get {
                return ResourceManager.GetString("NeueVersionverfügbar", resourceCulture);
            }
        }

        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        public static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }

        public static string Programmende {
            get {
                return ResourceManager.GetString("Programmende", resourceCulture);
            }
        }

        public static string Server {
            get {
                return ResourceManager.GetString("Server", resourceCulture);
            }
        }

        public static string SiesindbereitsandieserDatenbankangemeldet {
            get {
                return ResourceManager.GetString("SiesindbereitsandieserDatenbankangemeldet", resourceCulture);
            }
        }

        public static string SolldieAnwendungautomatischaktualisiertwerden {
            get {
                return ResourceManager.GetString("SolldieAnwendungautomatischaktualisiertwerden", resourceCulture);
            }
        }

        public static string UmmitdemMandantweiterarbeitenzukönnenmüssenSieihreVersionaktualisieren {
            get {
                return ResourceManager.GetString("UmmitdemMandantweiterarbeitenzukönnenmüssenSieihreVersionaktualisieren", resourceCulture);
            }
        }

        public static string UmProblemezuvermeidensolltenSieihreVersionaktualisieren {
            get {
                return ResourceManager.GetString("UmProblemezuvermeidensolltenSieihreVersionaktualisieren", resourceCulture);
            }
        }

        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }

        public static string Wiederholen {
            get {
                return ResourceManager.GetString("Wiederholen", resourceCulture);
            }
        }

        public static string zurMandantenDatenbank {
            get {
                return ResourceManager.GetString("zurMandantenDatenbank", resourceCulture);
            }
        }

        public static string ZurückzumStartfenster {
            get {
                return ResourceManager.GetString("ZurückzumStartfenster", resourceCulture);
            }
        }
    }
}
