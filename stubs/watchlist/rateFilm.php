<?php
// Replaces the watchlist server's rateFilm.php for local runs: sets the rating of the film with id.
require __DIR__ . '/films.php';
foreach ($films as $i => $film) {
    if ((string)$film['id'] === ($_POST['id'] ?? '')) {
        $films[$i]['rating'] = $_POST['value'] ?? '';
        saveFilms($films);
        exit("ok;rated;$film[id]");
    }
}
echo 'error;unknown film';
