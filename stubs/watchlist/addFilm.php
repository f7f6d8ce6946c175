<?php
// Replaces the watchlist server's addFilm.php for local runs: stores the film under the next id,
// with no rating.
require __DIR__ . '/films.php';
if (($_POST['name'] ?? '') === '') {
    exit('error;name missing');
}
$id = count($films) + 1;
$films[] = ['id' => $id, 'name' => $_POST['name'], 'year' => $_POST['year'] ?? '', 'month' => $_POST['month'] ?? '', 'rating' => ''];
saveFilms($films);
echo "ok;added;$id";
