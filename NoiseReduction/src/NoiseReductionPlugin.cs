using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Plugin;
using System.Drawing;
using System.Drawing.Imaging;

namespace NoiseReduction
{
    /// <summary>
    /// Classe de gestion du plugin NoiseReduction. Le fichier renvoyé par
    /// la fonction doit s'appeler "Plugin".dll et doit comporter cette classe
    /// </summary>
    public class NoiseReductionPlugin : Plugin.Plugin
    {
        #region implémentation des méthodes abstraites de la classe Plugin

        /// <summary>
        /// Indique si la version du programme est acceptée par ce plugin
        /// </summary>
        /// <param name="version">Version du programme (cad en fait DLL core)</param>
        /// <returns>true si la version du programme est acceptée, false sinon</returns>
        public override bool isAcceptProgramVersion(float version)
        {
            if (version == 1.33f)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Indique avec quelle version de la DLL core ce plugin est compatible
        /// </summary>
        /// <returns>La version comptatible sous forme de texte (ex: "1.32")</returns>
        public override string GetAcceptedProgramVersion()
        {
            return "1.33";
        }

        /// <summary>
        /// Renvoie la liste des paramètres necéssaire pour lancer le plugin
        /// </summary>
        /// <returns>Liste des paramètres</returns>
        public override Parameter[] GetParameters()
        {
            return null;
        }

        /// <summary>
        /// Vérifie que les paramètres sont sains
        /// </summary>
        /// <param name="parameters">Tableau de paramètres à vérifier</param>
        /// <param name="Message">Message d'erreur à remplir si problème</param>
        /// <returns>true si parmaètres OK, false sinon</returns>
        public override bool CheckParameters(Parameter[] parameters, out string Message)
        {
            Message = "OK";
            return true;
        }

        /// <summary>
        /// Renvoie le nom du plugin
        /// </summary>
        /// <returns>Le nom du plugin</returns>
        public override string GetName()
        {
            return "Noise Reduction";
        }

        /// <summary>
        /// Renvoie la description du plugin
        /// </summary>
        /// <returns>La description du plugin</returns>
        public override string GetDescription()
        {
            return "Enhance image by reducing noise using median filter";
        }

        /// <summary>
        /// Renvoie le panel utilisateur graphique pour interagir avec le plugin
        /// </summary>
        /// <param name="_parameterOKMethod">Délégué à appeler quand l'utilisateur valide les
        /// paramètres d'entrée</param>
        /// <param name="_parameterErrorMethod">Délégué à appeler pour signaler une erreur dans
        /// les paramètres</param>
        /// <param name="imgList">Liste des images disponibles dans le projet courant</param>
        /// <param name="selectedImg">Liste des images sélectionnées par l'utilisateur dans le
        /// navigateur</param>
        /// <returns></returns>
        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod,
            List<string> imgList, List<string> selectedImg)
        {
            //Pas d'utilisation de l'interface pour ce plugin. On considère les paramètres OK
            _parameterOKMethod();
            return null;
        }

        /// <summary>
        /// Définit les paramètres d'entrée du plugin, suite à la validation des paramètres
        /// dans le contrôle graphique.
        /// </summary>
        /// <param name="parameters">Les paramètres d'entrée. Peut être null si les paramètres ne
        /// sont pas valides</param>
        /// <remarks>Pour bien comprendre: c'est la fonction GetParametersPanel qui instancie le panel
        /// graphique devant renvoyer les paramètres. Les paramètres sont récupérés via la méthode
        /// OkMethod(). Ensuite on appelle CheckParameters pour vérifier les paramètres (y compris des 
        /// paramètres éventuellement erronés issus de la saisie par l'utilisateur). Enfin on appelle 
        /// SetParameters() pour définir les paramètres à utiliser pour Execute()</remarks>
        public override void SetParametersPanelValue(Parameter[] parameters)
        {
        }

        /// <summary>
        /// Renvoie le nom du plugin sous forme de chaine
        /// </summary>
        /// <returns>Le nom du plugin sous forme de chaine</returns>
        public override string ToString()
        {
            return GetName();
        }

        /// <summary>
        /// Execute le plugin
        /// </summary>
        /// <param name="img">La bitmap à modifier</param>
        /// <param name="fi">Le nom du fichier d'origine, peut être utile</param>
        /// <param name="parameters">La liste de tous les paramètres</param>
        /// <param name="modifiedImage">Sortie: la bitmap résultant du traitement</param>
        /// <param name="Message">Message d'erreur en sorite du plugin en cas d'erreur</param>
        /// <returns>true si succès du plugin, false sinon</returns>
        public override bool Execute(Image img, FileInfo fi, Parameter[] parameters, out Image modifiedImage, out string Message)
        {
            Message = "OK";
            // Create a new image for the modified image
            modifiedImage = new Bitmap(img.Width, img.Height);

            // Lock the bitmaps for pixel manipulation
            BitmapData originalImageData = ((Bitmap)img).LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            BitmapData modifiedImageData = ((Bitmap)modifiedImage).LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            // Define the neighborhood size
            int neighborhoodSize = 5;

            // Define the neighborhood bounds
            int minX = -(neighborhoodSize / 2);
            int maxX = (neighborhoodSize / 2);
            int minY = -(neighborhoodSize / 2);
            int maxY = (neighborhoodSize / 2);

            // Get a pointer to the original image data
            unsafe
            {
                byte* originalDataPointer = (byte*)originalImageData.Scan0;
                byte* modifiedDataPointer = (byte*)modifiedImageData.Scan0;

                // Iterate over each pixel in the original image
                for (int xIndex = 0; xIndex < img.Width; xIndex++)
                {
                    for (int yIndex = 0; yIndex < img.Height; yIndex++)
                    {
                        int pixelPointer = 0;
                        // Create lists to store the color values of neighboring pixels
                        List<int> neighborsRed = new List<int>();
                        List<int> neighborsGreen = new List<int>();
                        List<int> neighborsBlue = new List<int>();

                        // Iterate over the neighborhood pixels
                        for (int offsetX = minX; offsetX <= maxX; offsetX++)
                        {
                            int neighborX = xIndex + offsetX;
                            if (neighborX >= 0 && neighborX < img.Width)
                            {
                                for (int offsetY = minY; offsetY <= maxY; offsetY++)
                                {
                                    int neighborY = yIndex + offsetY;
                                    pixelPointer = (neighborX * 3) + (neighborY * originalImageData.Stride);
                                    if (neighborY >= 0 && neighborY < img.Height)
                                    {
                                        // Add the neighboring pixel color to the lists
                                        neighborsRed.Add(originalDataPointer[pixelPointer + 2]);
                                        neighborsGreen.Add(originalDataPointer[pixelPointer + 1]);
                                        neighborsBlue.Add(originalDataPointer[pixelPointer]);
                                    }
                                }
                            }
                        }

                        // Sort the color values
                        neighborsRed.Sort();
                        neighborsGreen.Sort();
                        neighborsBlue.Sort();

                        // Apply the median filter by taking the middle value of the sorted lists
                        pixelPointer = (xIndex * 3) + (yIndex * originalImageData.Stride);
                        modifiedDataPointer[pixelPointer + 2] = (byte)neighborsRed[neighborsRed.Count / 2];   // Red
                        modifiedDataPointer[pixelPointer + 1] = (byte)neighborsGreen[neighborsGreen.Count / 2];   // Green
                        modifiedDataPointer[pixelPointer] = (byte)neighborsBlue[neighborsBlue.Count / 2];   // Blue
                    }
                }
            }

            // Unlock the bitmaps
            ((Bitmap)img).UnlockBits(originalImageData);
            ((Bitmap)modifiedImage).UnlockBits(modifiedImageData);

            return true;
        }
        #endregion
    }
}
